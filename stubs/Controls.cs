// Stand-in for the Lantedor SDK's WPF controls: the base of a role configuration page and its server model,
// the workspace window, a combo box entity browser and plain number inputs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Lantedor.Epsilon.Common.Interfaces.Workspace;
using Lantedor.RoleManagement.Utilities.Controls;
using Lantedor.Sentinel.Common.Enumerations.Images;
using Lantedor.Sentinel.Resources;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;

namespace Lantedor.RoleManagement.Utilities.Controls
{
    /// <summary>A page of a role's configuration in the Config Tool.</summary>
    public class RoleConfigurationPageBase : UserControl, IDisposable
    {
        public virtual ImageSource Icon => null;

        public virtual string Text => string.Empty;

        /// <summary>Gets where the host orders the page among the others.</summary>
        public virtual int Priority => 0;

        protected Logger Logger { get; } = new Logger();

        /// <summary>Raised when the page holds changes to save.</summary>
        public event EventHandler Modified;

        public virtual bool SaveState(bool beforeUnloading) => true;

        public virtual bool ResetState(bool removeFromCache) => true;

        protected void OnModified() => Modified?.Invoke(this, EventArgs.Empty);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Logger
    {
        public void TraceWarning(Exception exception, string message) => Trace.TraceWarning("{0}: {1}", message, exception);
    }

    /// <summary>A server as a list shows it: its name and an icon of its state.</summary>
    public class ServerModel : INotifyPropertyChanged
    {
        private SmallImage m_image;

        private ServerModel(Guid guid) => Guid = guid;

        public Guid Guid { get; }

        public string Text { get; private set; }

        public ImageSource Icon => ImageProvider.GetImageSource(m_image);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Creates the model of a server, or null when the server is unknown.</summary>
        public static ServerModel Create(Guid guid, IDatastoreProxy proxy)
        {
            if (proxy.EntityManager.GetEntity<IBOServer>(guid) == null)
            {
                return null;
            }

            var model = new ServerModel(guid);
            model.UpdateIconAndText(proxy);
            return model;
        }

        /// <summary>Reads the server's name and state again.</summary>
        public void UpdateIconAndText(IDatastoreProxy proxy)
        {
            var server = proxy.EntityManager.GetEntity<IBOServer>(Guid);
            if (server != null)
            {
                Text = server.Name;
                m_image = server.Running ? SmallImage.Server : SmallImage.ServerStopped;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
    }
}

namespace Lantedor.Platform.Windows.Controls
{
    /// <summary>A window that works in a workspace.</summary>
    public class WorkspaceWindow : Window, IDisposable
    {
        public IWorkspace Workspace { get; private set; }

        public IDatastoreProxy Proxy => Workspace?.Proxy;

        public void Initialize(IWorkspace workspace) => Workspace = workspace;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>The network tree view of an entity browser; the combo box lists the entities flat.</summary>
    public class EntityBrowserNetworkView
    {
    }

    /// <summary>A combo box of servers: enabled, those of the workspace less the excluded; disabled, the inserted.</summary>
    public class ComboEntityBrowser : ContentControl, IDisposable
    {
        private readonly ComboBox m_combo = new ComboBox { DisplayMemberPath = nameof(ServerModel.Text) };

        private readonly List<Guid> m_insertedEntities = new List<Guid>();

        private IWorkspace m_workspace;

        public ComboEntityBrowser()
        {
            Content = m_combo;
            m_combo.SelectionChanged += OnComboSelectionChanged;
        }

        public Type ViewType { get; set; }

        public Dictionary<EntityType, byte[]> EntityTypes { get; } = new Dictionary<EntityType, byte[]>();

        public List<EntityType> SelectableEntityTypes { get; } = new List<EntityType>();

        public List<Guid> ExcludedEntities { get; set; } = new List<Guid>();

        public Guid SelectedEntity => (m_combo.SelectedItem as ServerModel)?.Guid ?? Guid.Empty;

        public event EventHandler SelectionChanged;

        public void Initialize(IWorkspace workspace) => m_workspace = workspace;

        public void InsertEntities(List<Guid> entities) => m_insertedEntities.AddRange(entities);

        public void Refresh()
        {
            var proxy = m_workspace.Proxy;
            var entities = IsEnabled ? proxy.EntityManager.GetEntityGuids<IBOServer>().Except(ExcludedEntities) : m_insertedEntities;
            m_combo.ItemsSource = entities.Select(guid => ServerModel.Create(guid, proxy)).Where(model => model != null).ToList();
        }

        public void SelectEntity(Guid entity) =>
            m_combo.SelectedItem = m_combo.Items.OfType<ServerModel>().FirstOrDefault(model => model.Guid == entity);

        public void Dispose() => m_combo.SelectionChanged -= OnComboSelectionChanged;

        private void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace Lantedor.Windows.Controls
{
    /// <summary>A text box for a number.</summary>
    public class NumericUpDown : TextBox
    {
        public double Value
        {
            get => double.TryParse(Text, out var value) ? value : 0;
            set => Text = value.ToString();
        }
    }

    /// <summary>Two numbers from Minimum to Maximum.</summary>
    public class NumericUpDownRange : StackPanel
    {
        private readonly NumericUpDown m_low = new NumericUpDown { MinWidth = 60 };

        private readonly NumericUpDown m_high = new NumericUpDown { MinWidth = 60 };

        public NumericUpDownRange()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(m_low);
            Children.Add(new TextBlock { Text = " - " });
            Children.Add(m_high);
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public int LowValue
        {
            get => (int)m_low.Value;
            set => m_low.Value = Clamp(value);
        }

        public int HighValue
        {
            get => (int)m_high.Value;
            set => m_high.Value = Clamp(value);
        }

        private double Clamp(int value) => Math.Max(Minimum, Math.Min(Maximum, value));
    }
}
