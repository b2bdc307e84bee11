using Lantedor.Collections.Generic;
using Lantedor.RoleManagement.Utilities.Controls;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.EventArgs;
using Lantedor.Synergis.Routables.Events;
using Lantedor.VideoSurveillance.BusinessObjects;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using Lantedor.Epsilon.Common.Interfaces.Workspace;

using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Lantedor.Media.Processor.Controls;

public class MediaProcessorAgentStatisticsPage : RoleConfigurationPageBase, IComponentConnector {

    public ObservableCollection<XmlProcessorCores> CoreStats {
        get => m_processorCoresStats;
    }

    public override ImageSource Icon => Sentinel.Resources.ImageProvider.GetImageSource(Sentinel.Common.Enumerations.Images.SmallImage.Statistics);

    public override string Text => Sentinel.Resources.TLanguage.GetString(4720);

    public override int Priority => 600;
 
    public bool CanBeRefreshed {
        get => (bool)GetValue(CanBeRefreshedPropertyKey.DependencyProperty);
        private set {
            SetValue(CanBeRefreshedPropertyKey, value);
        }
    }

    public bool IsRefreshing {
        get => (bool)GetValue(IsRefreshingPropertyKey.DependencyProperty);
        private set {
            SetValue(IsRefreshingPropertyKey, value);
        }
    }

    public DateTime? CaptureTime {
        get => (DateTime?)GetValue(CaptureTimeProperty);
        set {
            SetValue(CaptureTimeProperty, value);
        }
    }

    private readonly MediaProcessorAgentStatisticsPresenter m_presenter;

    private IWorkspace m_workspace;

    public readonly ObservableCollection<XmlProcessorCores> m_processorCoresStats = new ();

    public MediaProcessorAgentStatisticsPage() {
        m_presenter = new MediaProcessorAgentStatisticsPresenter();
        InitializeComponent();
        DataContext = m_presenter;
        CanBeRefreshed = true;
    }

    private void OnRefreshClick(object sender, RoutedEventArgs e) {
        if (m_presenter.RequestRefresh()) {
            IsRefreshing = true;
        }
    }

    public void Initialize(IWorkspace workspace, IBORole role) {
        m_workspace = workspace;
        m_presenter.Initialize(workspace, role);
        m_workspace.Proxy.EntityManager.EntityInvalidated += OnProxyEntityInvalidated;
    }

    protected override void Dispose(bool disposing) {
        if (disposing) {
            m_workspace.Proxy.EntityManager.EntityInvalidated -= OnProxyEntityInvalidated;
        }
        base.Dispose(disposing);
    }

    private void OnProxyEntityInvalidated(object sender, EntityInvalidatedEventArgs e) {
        foreach (EventUpdateData update in e.Updates) {
            if (update.EntityType == EntityType.Role && update.EntityGuid == m_presenter.MediaProcessor.EntityGuid) {
                if (update.IsFlagSet(ValidFlags.ActiveFeatureVersion)) {
                    string xmlStatistics = m_presenter.MediaProcessor?.XmlStatistics;
                    try {
                        var xmlStats = XmlMediaProcessorStats.Deserialize(xmlStatistics);
                        CaptureTime = xmlStats.CaptureTime;
                        m_processorCoresStats.Clear();
                        m_processorCoresStats.AddRange(xmlStats.ProcessorCoreStats);
                    } catch (Exception exception) {
                        Logger.TraceWarning(exception, "Exception while trying to update Media Processor stats");
                    }
                    IsRefreshing = false;
                    return;
                } else if (update.IsFlagSet(ValidFlags.Started)) {
                    CanBeRefreshed = m_presenter.MediaProcessor?.Running ?? false;
                }
            }
        }
    }

    private static readonly DependencyPropertyKey CanBeRefreshedPropertyKey = DependencyProperty.RegisterReadOnly("CanBeRefreshed", typeof(bool), typeof(MediaProcessorAgentStatisticsPage), new PropertyMetadata(false));

    public static readonly DependencyProperty CaptureTimeProperty = DependencyProperty.Register("CaptureTime", typeof(DateTime?), typeof(MediaProcessorAgentStatisticsPage), new PropertyMetadata(null));

    private static readonly DependencyPropertyKey IsRefreshingPropertyKey = DependencyProperty.RegisterReadOnly("IsRefreshing", typeof(bool), typeof(MediaProcessorAgentStatisticsPage), new PropertyMetadata(false));

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent() {
        if (_contentLoaded) {
			return;
		}
		_contentLoaded = true;
		Uri resourceLocator = new Uri("/Lantedor.Media.Processor.Controls;component/mediaprocessoragentstatisticspage.xaml", UriKind.Relative);
        System.Windows.Application.LoadComponent(this, resourceLocator);
	}

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target) {
		switch (connectionId) {
			case 1:
				ctl = (MediaProcessorAgentStatisticsPage)target;
				break;
			case 2:
				((ButtonBase)target).Click += OnRefreshClick;
				break;
			case 3:
				lblLastUpdate = (Label)target;
				break;
			case 4:
				lblLastUpdateContent = (Label)target;
				break;
			default:
				_contentLoaded = true;
				break;
		}
	}

	internal MediaProcessorAgentStatisticsPage ctl;

	internal Label lblLastUpdate;

	internal Label lblLastUpdateContent;

	private bool _contentLoaded;
}
