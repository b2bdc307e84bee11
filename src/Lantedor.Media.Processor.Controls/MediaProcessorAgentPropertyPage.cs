using Lantedor.RoleManagement.Utilities.Controls;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Routables.Events;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Lantedor.Epsilon.Common.Interfaces.Workspace;

using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.EventArgs;


namespace Lantedor.Media.Processor.Controls;

public class MediaProcessorAgentPropertyPage : RoleConfigurationPageBase, IComponentConnector {
	public override ImageSource Icon => Sentinel.Resources.ImageProvider.GetImageSource(Sentinel.Common.Enumerations.Images.SmallImage.AgentMediaProcessor);

    public override string Text => Sentinel.Resources.TLanguage.GetString(1492);

    private readonly MediaProcessorAgentPropertyPresenter m_presenter;

	private IWorkspace m_workspace;

	public MediaProcessorAgentPropertyPage() {
		m_presenter = new MediaProcessorAgentPropertyPresenter();
		InitializeComponent();
		DataContext = m_presenter;
        m_presenter.ValueChanged += OnPresenterValueChanged;
	}

	private void OnPresenterValueChanged(object sender, EventArgs e) {
		OnModified();
    }

	public void Initialize(IWorkspace workspace, IBORole role)
    {
		m_workspace = workspace;
		m_presenter.Initialize(workspace, role);
		m_workspace.Proxy.EntityManager.EntityInvalidated += OnProxyEntityInvalidated;
	}

	public override bool SaveState(bool beforeUnloading) => m_presenter.SaveData();

    public override bool ResetState(bool removeFromCache) {
		m_presenter.RefreshData();
		return true;
	}

	protected override void Dispose(bool disposing)
    {
		if (disposing) {
			m_workspace.Proxy.EntityManager.EntityInvalidated -= OnProxyEntityInvalidated;
			m_presenter.ValueChanged -= OnPresenterValueChanged;
		}
		base.Dispose(disposing);
	}

	private void OnEditServerCanExecute(object sender, CanExecuteRoutedEventArgs e) {
		if (IsLoaded) {
			e.CanExecute = m_agentServerList.SelectedItems.Count == 1;
		}
		e.Handled = true;
	}

	private void OnEditServerExecuted(object sender, ExecutedRoutedEventArgs e) {
		ServerModel serverModel = m_agentServerList.SelectedItem as ServerModel;
		m_presenter.EditAgent(serverModel);
	}

	private void OnProxyEntityInvalidated(object sender, EntityInvalidatedEventArgs e) {
		foreach (EventUpdateData data in e.Updates) {
			if (data.EntityType == EntityType.Server && (data.ValidFlag & (ValidFlags.NameOrShortName | ValidFlags.Started | ValidFlags.Name | ValidFlags.Commissioned)) > 0) {
				var serverModel = m_presenter.AgentServers.FirstOrDefault((ServerModel s) => s.Guid == data.EntityGuid);
				serverModel?.UpdateIconAndText(m_workspace.Proxy);
			} else if (data.EntityType == EntityType.Role && data.EntityGuid == m_presenter.MediaProcessor.EntityGuid && data.IsFlagSet(ValidFlags.EntityConfig)) {
				m_presenter.RefreshData();
				break;
			}
		}
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent() {
		if (_contentLoaded) {
			return;
		}
		_contentLoaded = true;
		Uri resourceLocator = new("/Lantedor.Media.Processor.Controls;component/mediaprocessoragentpropertypage.xaml", UriKind.Relative);
		System.Windows.Application.LoadComponent(this, resourceLocator);
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target) {
		switch (connectionId) {
			case 1:
				ctl = (MediaProcessorAgentPropertyPage)target;
				break;
			case 2:
				((CommandBinding)target).CanExecute += OnEditServerCanExecute;
				((CommandBinding)target).Executed += OnEditServerExecuted;
				break;
			case 3:
				m_agentServerList = (ListBox)target;
				break;
			default:
				_contentLoaded = true;
				break;
		}
	}

	internal MediaProcessorAgentPropertyPage ctl;

	internal ListBox m_agentServerList;

	private bool _contentLoaded;
}
