using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Lantedor.Epsilon.Common.Interfaces.Resource;
using Lantedor.Epsilon.Common.Interfaces.Workspace;
using Lantedor.RoleManagement.Utilities.Controls;
using Lantedor.Sentinel.Common.Interfaces.ReportQuery;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Common.XmlBusinessObjects.VideoSurveillance;

namespace Lantedor.Media.Processor.Controls
{
    /// <summary>
    /// MediaProcessorAgentPropertyPresenter control provide a framework for MediaProcessorAgent configuration.
    /// </summary>
    public class MediaProcessorAgentPropertyPresenter : DependencyObject
    {
        /// <summary>
        /// Set while RefreshData rebuilds its state, so the Clear/Add calls on AgentServers do not
        /// raise ValueChanged as if the user had edited something.
        /// </summary>
        private bool m_initializing;

        /// <summary>
        /// Gets the list of agent servers.
        /// </summary>
        public ObservableCollection<ServerModel> AgentServers { get; }

        /// <summary>
        /// Gets the proxy through which to get and set cache entities of the Security Center.
        /// </summary>
        public IDatastoreProxy Proxy { get; private set; }

        /// <summary>
        /// Gets the MediaProcessor role.
        /// </summary>
        public IBORole MediaProcessor { get; private set; }

        /// <summary>
        /// Gets the AgentConfiguration by agents.
        /// </summary>
        private IDictionary<Guid, MediaProcessorAgentXml> AgentConfiguration { get; set; }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        private IWorkspace Workspace { get; set; }

        /// <summary>
        /// Triggered when something changed.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaProcessorAgentPropertyPresenter"/> class.
        /// </summary>
        public MediaProcessorAgentPropertyPresenter()
        {
            AgentServers = new ObservableCollection<ServerModel>();
            // Every add, remove or clear of AgentServers raises ValueChanged, except while
            // RefreshData is running.
            AgentServers.CollectionChanged += OnServerCollectionChanged;
        }

        /// <summary>
        /// Called when [server collection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnServerCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            FireValueChanged();
        }

        /// <summary>
        /// Edits the agent.
        /// </summary>
        /// <param name="server">The server.</param>
        public void EditAgent(ServerModel server)
        {
            using (AgentConfigurationDlg dialog = new AgentConfigurationDlg())
            {
                // current stays null when the server has no stored configuration, and the dialog
                // receives that null.
                AgentConfiguration.TryGetValue(server.Guid, out var current);
                dialog.Initialize(Workspace, AgentConfiguration.Keys.ToList(), server.Guid, current);
                var res = dialog.ShowDialog();
                // ShowDialog returns bool?, so a null result counts as cancel. Only an explicit
                // true applies the edit.
                if (res.HasValue && res.Value)
                {
                    UpdateAgentConfiguration(server.Guid, dialog.AgentConfiguration);
                    FireValueChanged();
                }
            }
        }

        /// <summary>
        /// Initializes the property control with new data.
        /// </summary>
        /// <param name="workspace">The workspace environment.</param>
        /// <param name="boMediaProcessor">The general MediaProcessor object.</param>
        public void Initialize(IWorkspace workspace, IBORole boMediaProcessor)
        {
            Guard.ArgumentNotNull(workspace, "workspace");
            Guard.ArgumentNotNull(boMediaProcessor, "boMediaProcessor");
            Workspace = workspace;
            Proxy = Workspace.Proxy;
            MediaProcessor = boMediaProcessor;
            RefreshData();
        }

        /// <summary>
        /// Refresh the entity cache and control.
        /// </summary>
        public void RefreshData()
        {
            if (MediaProcessor == null)
            {
                return;
            }

            // Queries every agent server in one request before the per-agent GetEntity lookups
            // below. This runs outside the try, so an exception here propagates to the caller.
            PrefetchEntities();

            try
            {
                m_initializing = true;
                // A new map replaces the old one, so configurations of agents no longer listed are
                // dropped. Keys are the agent's ServerId, not the agent Guid.
                AgentConfiguration = new Dictionary<Guid, MediaProcessorAgentXml>();
                foreach (var agentGuid in MediaProcessor.Agents)
                {
                    // Get the agent.
                    var agent = Proxy.EntityManager.GetEntity<IBOAgent>(agentGuid);
                    if (agent == null)
                    {
                        continue;
                    }

                    var configuration = MediaProcessorAgentXml.Deserialize(agent.XmlData);
                    if (configuration != null)
                    {
                        // Dictionary.Add throws if two agents share a ServerId. The catch below
                        // then skips the AgentServers rebuild.
                        AgentConfiguration.Add(agent.ServerId, configuration);
                    }
                }

                MediaProcessor.GetSpecificDeserializeXml(MediaProcessorXml.Deserialize);

                AgentServers.Clear();
                foreach (var server in MediaProcessor.AgentServers.Keys)
                {
                    var model = ServerModel.Create(server, Proxy);
                    if (model != null)
                    {
                        AgentServers.Add(model);
                    }
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Always cleared, even after an exception, so later collection changes raise
                // ValueChanged again.
                m_initializing = false;
            }
        }

        /// <summary>
        /// Save the property control data.
        /// </summary>
        /// <returns>true if data were saved correctly</returns>
        public bool SaveData()
        {
            if (MediaProcessor == null)
            {
                return false;
            }

            try
            {
                foreach (var agentGuid in MediaProcessor.Agents)
                {
                    // Get the agent.
                    var agent = Proxy.EntityManager.GetEntity<IBOAgent>(agentGuid);
                    // An agent whose server has no entry in AgentConfiguration keeps its existing
                    // XmlData.
                    if (agent == null || !AgentConfiguration.TryGetValue(agent.ServerId, out var agentConfiguration))
                    {
                        continue;
                    }

                    agent.XmlData = agentConfiguration.Serialize();
                }

                var mediaProcessorXml = MediaProcessor.GetSpecificDeserializeXml(MediaProcessorXml.Deserialize);
                if (mediaProcessorXml != null)
                {
                    MediaProcessor.SpecificXml = mediaProcessorXml.Serialize();
                }

                // Any exception below returns false. Agents already assigned new XmlData before
                // the failure keep it.
                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Calls the method to trigger the event if the control is not in initialization.
        /// </summary>
        private void FireValueChanged()
        {
            if (m_initializing)
            {
                return;
            }

            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void PrefetchEntities()
        {
            var prefetchQuery = new EntityQuery.EntityGuidQuery();

            foreach (var server in MediaProcessor.AgentServers.Keys)
            {
                // One entry per agent server, restricted to the listed ValidFlags.
                // EntityType.Unknown leaves the type open.
                prefetchQuery.AddQuery(server, EntityType.Unknown,
                    (ValidFlags.CameraCaptureCard | ValidFlags.TVCard | ValidFlags.NVR |
                     ValidFlags.Local));
            }

            Proxy.EntityManager.EntityQuery(prefetchQuery);
        }

        private void UpdateAgentConfiguration(Guid lantedorServerGuid,
            MediaProcessorAgentXml agentConfiguration)
        {
            // Removing first turns Add into a replace. Remove does nothing when the key is absent,
            // so Add never sees a duplicate.
            AgentConfiguration.Remove(lantedorServerGuid);
            AgentConfiguration.Add(lantedorServerGuid, agentConfiguration);
        }
    }
}
