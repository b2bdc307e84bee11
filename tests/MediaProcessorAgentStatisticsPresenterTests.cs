using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Routables.Actions;
using Xunit;

namespace Lantedor.Media.Processor.Controls.Tests
{
    public class MediaProcessorAgentStatisticsPresenterTests
    {
        [Fact]
        public void InitializeAndRequestRefresh_EachSendAStatisticsRequestToTheRole()
        {
            var workspace = new DirectoryWorkspace();
            var role = workspace.EntityManager.Add(new Role(workspace.EntityManager));
            var presenter = new MediaProcessorAgentStatisticsPresenter();
            // Without a role, nothing is sent and RequestRefresh returns false.
            Assert.False(presenter.RequestRefresh());

            // Initialize sends the first request itself, before any refresh.
            presenter.Initialize(workspace, role);
            Assert.Single(role.SentActions);
            Assert.True(presenter.RequestRefresh());

            Assert.Equal(2, role.SentActions.Count);
            // Both requests are full ones, not quick, and are addressed to the role's guid.
            Assert.All(role.SentActions, action =>
            {
                var request = Assert.IsType<MediaProcessorRoleStatisticsAction>(action);
                Assert.False(request.QuickRefresh);
                Assert.Equal(role.EntityGuid, request.Recipient);
            });
        }
    }
}
