using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.Platform.Windows.Controls;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.XmlBusinessObjects.VideoSurveillance;
using Lantedor.Epsilon.Common.Interfaces.Workspace;
using Lantedor.Synergis.Routables.Notifications;
using System.Windows.Markup;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;


namespace Lantedor.Media.Processor.Controls;

public class AgentConfigurationDlg : WorkspaceWindow, System.Windows.Markup.IComponentConnector {
	public System.Guid LantedorServer {
		get => (System.Guid)GetValue(LantedorServerPropertyKey.DependencyProperty);
		private set {
			SetValue(LantedorServerPropertyKey, value);
		}
	}

	public bool IsNew {
		get;
		private set;
	}

	public NetworkInterfaceInfo NetworkInterface {
		get => (NetworkInterfaceInfo)GetValue(NetworkInterfaceProperty);
		set {
			SetValue(NetworkInterfaceProperty, value);
		}
	}

	public ReadOnlyObservableCollection<NetworkInterfaceInfo> NetworkInterfaces {
		get => new(m_networkInterfaces);
	}

	public MediaProcessorAgentXml AgentConfiguration {
		get;
		private set;
	}

	private readonly ObservableCollection<NetworkInterfaceInfo> m_networkInterfaces = new();

	public AgentConfigurationDlg() : base()
    {
		InitializeComponent();
	}

	protected override void Dispose(bool disposing)
    {
		if (disposing && m_serverBrowser is not null) {
			m_serverBrowser.SelectionChanged -= OnServerSelectionChanged;
			m_serverBrowser.Dispose();
			m_serverBrowser = null;
		}
		base.Dispose(disposing);
	}

	private void OnButtonCancelClick(object sender, RoutedEventArgs e)
    {
		DialogResult = false;
		Close();
	}

	private void OnCommandSaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
		if (IsLoaded) {
			bool canSave = m_serverBrowser.SelectedEntity != Guid.Empty;
			canSave &= NetworkInterface is not null;
			canSave &= m_udpPortRange.LowValue != 0 && m_udpPortRange.HighValue != 0;
		int rtspPort = Convert.ToInt32(m_rtspPort.Value);
			canSave &= rtspPort != 0;
			e.CanExecute = canSave;
		}
		e.Handled = true;
	}

	private void OnCommandSaveExecuted(object sender, ExecutedRoutedEventArgs e)
    {
		SaveCurrentAgentConfiguration();
		DialogResult = true;
		Close();
	}

	private void OnServerSelectionChanged(object sender, EventArgs e)
    {
		LantedorServer = m_serverBrowser.SelectedEntity;
		RefreshNetworkInterfaces();
		LoadCurrentAgentConfiguration();
	}

	public void Initialize(IWorkspace workspace, List<Guid> excludedServerIds)
    {
		Initialize(workspace, excludedServerIds, Guid.Empty, null);
	}

	public void Initialize(IWorkspace workspace, List<Guid> excludedServerIds, Guid serverId, MediaProcessorAgentXml agentConfigurationXml)
    {
		base.Initialize(workspace);
		IsNew = serverId == Guid.Empty;
		LantedorServer = serverId;
		InitializeServerBrowser(excludedServerIds);
		RefreshNetworkInterfaces();
		AgentConfiguration = agentConfigurationXml;
		LoadCurrentAgentConfiguration();
	}

	private int FindAvailablePort(int defaultPort)
    {
		int port = defaultPort;
		if (base.Proxy is not null) {
			IBOServer entity = base.Proxy.EntityManager.GetEntity<IBOServer>(LantedorServer);
			if (entity is not null) {

                var listOfConfiguredPorts = entity.GetListOfConfiguredPorts();
                for (ushort candidate = (ushort)defaultPort; candidate < ushort.MaxValue; candidate++) {
					if (!listOfConfiguredPorts.Contains(candidate)) {
						port = candidate;
						break;
					}
				}
			}
		}
		return port;
	}

	private void InitializeServerBrowser(List<Guid> excludedServerIds)
    {
		m_serverBrowser.IsEnabled = LantedorServer == Guid.Empty;
		m_serverBrowser.ViewType = typeof(EntityBrowserNetworkView);
		m_serverBrowser.EntityTypes.Add(EntityType.Network, Array.Empty<byte>());
		m_serverBrowser.EntityTypes.Add(EntityType.Server, Array.Empty<byte>());
		m_serverBrowser.SelectableEntityTypes.Add(EntityType.Server);
		m_serverBrowser.Initialize(base.Workspace);
		if (m_serverBrowser.IsEnabled) {
			m_serverBrowser.ExcludedEntities = excludedServerIds;
		} else {
			m_serverBrowser.InsertEntities(new List<Guid> {
				LantedorServer
			});
		}
		m_serverBrowser.Refresh();
		m_serverBrowser.SelectEntity(LantedorServer);
	}

	private void LoadCurrentAgentConfiguration()
    {
		AgentConfiguration ??= new MediaProcessorAgentXml();
		if (IsNew) {
			AgentConfiguration.RtspPort = (ushort)FindAvailablePort(754);
		}
		m_rtspPort.Value = AgentConfiguration.RtspPort;
		m_udpPortRange.LowValue = (int)m_udpPortRange.Minimum;
		m_udpPortRange.HighValue = (int)m_udpPortRange.Maximum;
		m_udpPortRange.LowValue = AgentConfiguration.UdpPortRange.LowerBound;
		m_udpPortRange.HighValue = AgentConfiguration.UdpPortRange.UpperBound;
		NetworkInterface = NetworkInterfaces.FirstOrDefault((NetworkInterfaceInfo nic) => nic.PhysicalAddress?.ToString() == AgentConfiguration.MulticastInterface?.ToString()) ?? NetworkInterfaces.FirstOrDefault();
	}

	private void RefreshNetworkInterfaces()
    {
		if (m_networkInterfaces is not null) {
			m_networkInterfaces.Clear();
			if (base.Workspace is not null && base.Workspace.Proxy is not null) {
				IBOServer entity = base.Workspace.Proxy.EntityManager.GetEntity<IBOServer>(LantedorServer);
				if (entity is not null) {
					var networkInterfaces = entity.NetworkInterfaces;
					m_networkInterfaces.Insert(0, AnyNetworkCard);
					if (networkInterfaces is not null && networkInterfaces.Count > 0) {
						networkInterfaces.ForEach(delegate(NetworkInterfaceInfo ni)
                        {
							m_networkInterfaces.Add(ni);
						});
					}
				}
			}
		}
	}

	private void SaveCurrentAgentConfiguration()
    {
		AgentConfiguration.RtspPort = Convert.ToUInt16(m_rtspPort.Value);
		AgentConfiguration.UdpPortRange = checked(new DataRange<ushort>((ushort)m_udpPortRange.LowValue, FieldRangeType.GreaterThanOrEqual, (ushort)m_udpPortRange.HighValue, FieldRangeType.LessThanOrEqual));
		AgentConfiguration.MulticastInterface = NetworkInterface.PhysicalAddress;
	}

	private static readonly NetworkInterfaceInfo AnyNetworkCard = new() { Name = Sentinel.Resources.TLanguage.GetString(5712) };

	public static readonly DependencyPropertyKey LantedorServerPropertyKey = DependencyProperty.RegisterReadOnly("LantedorServer", typeof(Guid), typeof(AgentConfigurationDlg), new UIPropertyMetadata(Guid.Empty));

	public static readonly DependencyProperty NetworkInterfaceProperty = DependencyProperty.Register("NetworkInterface", typeof(NetworkInterfaceInfo), typeof(AgentConfigurationDlg), new PropertyMetadata(null));

	public static RoutedCommand Save = new RoutedCommand("Save", typeof(AgentConfigurationDlg));

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent() {
		if (_contentLoaded) {
			return;
		}
		_contentLoaded = true;
		Uri resourceLocator = new("/Lantedor.Media.Processor.Controls;component/agentconfigurationdlg.xaml", UriKind.Relative);
		System.Windows.Application.LoadComponent(this, resourceLocator);
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target) {
		switch (connectionId) {
			case 1:
				ctl = (AgentConfigurationDlg)target;
				break;
			case 2:
				((CommandBinding)target).CanExecute += OnCommandSaveCanExecute;
				((CommandBinding)target).Executed += OnCommandSaveExecuted;
				break;
			case 3:
				m_serverBrowser = (ComboEntityBrowser)target;
				m_serverBrowser.SelectionChanged += OnServerSelectionChanged;
				break;
			case 4:
				m_udpPortRange = (Lantedor.Windows.Controls.NumericUpDownRange)target;
				break;
			case 5:
				m_rtspPort = (Lantedor.Windows.Controls.NumericUpDown)target;
				break;
			case 6:
				((System.Windows.Controls.Button)target).Click += OnButtonCancelClick;
				break;
			default:
				_contentLoaded = true;
				break;
		}
	}

	internal AgentConfigurationDlg ctl;

	internal ComboEntityBrowser m_serverBrowser;

	internal Lantedor.Windows.Controls.NumericUpDownRange m_udpPortRange;

	internal Lantedor.Windows.Controls.NumericUpDown m_rtspPort;

	private bool _contentLoaded;
}
