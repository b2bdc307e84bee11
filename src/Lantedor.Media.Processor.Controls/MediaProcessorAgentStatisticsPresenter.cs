using System.Windows;
using Lantedor.Epsilon.Common.Interfaces.Resource;
using Lantedor.Epsilon.Common.Interfaces.Workspace;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Routables.Actions;

namespace Lantedor.Media.Processor.Controls
{
    /// <summary>
    /// MediaProcessorAgentStatisticsPresenter control provide a framework for MediaProcessorAgent statistics presentation.
    /// </summary>
    public class MediaProcessorAgentStatisticsPresenter : DependencyObject
    {
        /// <summary>
        /// Gets the proxy through which to get and set cache entities of the Security Center.
        /// </summary>
        public IDatastoreProxy Proxy { get; private set; }

        /// <summary>
        /// Gets the MediaProcessor role.
        /// </summary>
        public IBORole MediaProcessor { get; private set; }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        private IWorkspace Workspace { get; set; }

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

            // A statistics request is sent as soon as the presenter is initialized.
            RequestRefresh();
        }

        /// <summary>
        /// Request a refresh of displayed data. (Do not guaranty that data will be refreshed)
        /// </summary>
        /// <returns>false if MediaProcessor is undefined</returns>
        public bool RequestRefresh()
        {
            // A local copy means the null check and the later uses refer to the same role
            // instance.
            var media = MediaProcessor;
            if (media != null)
            {
                // The as-cast yields null if the builder returns another type, and the method then
                // returns false without sending anything.
                MediaProcessorRoleStatisticsAction message =
                    ActionBuilder.Build(ActionType.MediaProcessorRoleStatistics) as
                        MediaProcessorRoleStatisticsAction;
                if (message != null)
                {
                    message.QuickRefresh = false;
                    message.Recipient = media.EntityGuid;
                    media.SendAction(message);
                    // true only means the action was sent. It does not mean statistics came back.
                    return true;
                }
            }

            return false;
        }
    }
}
