using System;
using System.Linq;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Common.XmlBusinessObjects.VideoSurveillance;
using Xunit;

namespace Lantedor.Media.Processor.Controls.Tests
{
    /// <summary>
    /// The agents page's presenter on a directory of one role with one agent on the server Alpha.
    /// </summary>
    public class MediaProcessorAgentPropertyPresenterTests
    {
        /// <summary>
        /// Holds RTSP port 800 and UDP ports 5000 to 5100; the refresh test below expects a later
        /// port of 900 to replace the 800.
        /// </summary>
        private const string AgentXml = "<MediaProcessorAgentXml><RtspPort>800</RtspPort><UdpPortRange><LowerBound>5000</LowerBound>" +
            "<UpperBound>5100</UpperBound></UdpPortRange><MulticastInterface>00-15-5D-01-02-03</MulticastInterface></MediaProcessorAgentXml>";

        private readonly DirectoryWorkspace m_workspace = new DirectoryWorkspace();

        private readonly Role m_role;

        private readonly Agent m_agent;

        private readonly MediaProcessorAgentPropertyPresenter m_presenter = new MediaProcessorAgentPropertyPresenter();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with one role whose
        /// AgentServers maps Alpha's guid to its agent's guid.
        /// </summary>
        public MediaProcessorAgentPropertyPresenterTests()
        {
            var manager = m_workspace.EntityManager;
            m_role = manager.Add(new Role(manager) { SpecificXml = "<MediaProcessorXml />" });
            var server = manager.Add(new Server { Name = "Alpha" });
            m_agent = manager.Add(new Agent { ServerId = server.EntityGuid, XmlData = AgentXml });
            m_role.AgentServers[server.EntityGuid] = m_agent.EntityGuid;
        }

        [Fact]
        public void Initialize_ListsTheKnownAgentServers_SkippingMissingAndUnreadableAgents()
        {
            var manager = m_workspace.EntityManager;
            var beta = manager.Add(new Server { Name = "Beta" });
            var gamma = manager.Add(new Server { Name = "Gamma" });
            // Beta's agent guid is in no cache, Gamma's agent holds XML that is not an agent
            // configuration, and the last entry's server is unknown.
            m_role.AgentServers[beta.EntityGuid] = Guid.NewGuid();
            m_role.AgentServers[gamma.EntityGuid] = manager.Add(new Agent { ServerId = gamma.EntityGuid, XmlData = "<Camera />" }).EntityGuid;
            m_role.AgentServers[Guid.NewGuid()] = Guid.NewGuid();

            m_presenter.Initialize(m_workspace, m_role);

            // Only the entry with the unknown server is left out; Beta and Gamma are listed even
            // though their agents can't be read. The order is asserted too.
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, m_presenter.AgentServers.Select(server => server.Text));
        }

        [Fact]
        public void ValueChanged_IsRaisedByALaterChange_NotByLoading()
        {
            int raised = 0;
            m_presenter.ValueChanged += (sender, e) => raised++;

            m_presenter.Initialize(m_workspace, m_role);
            // A refresh right after loading raises nothing either.
            m_presenter.RefreshData();
            Assert.Equal(0, raised);
            Assert.Single(m_presenter.AgentServers);

            // Removing one entry raises the event exactly once.
            m_presenter.AgentServers.RemoveAt(0);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void SaveData_WritesTheAgentsAndTheRoleXml_SkippingMissingAndUnreadableAgents_AndIsFalseWithoutRole()
        {
            var manager = m_workspace.EntityManager;
            var gamma = manager.Add(new Server { Name = "Gamma" });
            var unreadable = manager.Add(new Agent { ServerId = gamma.EntityGuid, XmlData = "<Camera />" });
            m_role.AgentServers[manager.Add(new Server { Name = "Beta" }).EntityGuid] = Guid.NewGuid();
            m_role.AgentServers[gamma.EntityGuid] = unreadable.EntityGuid;
            // Before Initialize there is no role, so SaveData returns false.
            Assert.False(m_presenter.SaveData());
            m_presenter.Initialize(m_workspace, m_role);

            Assert.True(m_presenter.SaveData());

            // Compared with a round trip rather than the raw string, because saving writes the
            // serializer's form of the same values.
            Assert.Equal(MediaProcessorAgentXml.Deserialize(AgentXml).Serialize(), m_agent.XmlData);
            // The unreadable agent's XML is left as it was.
            Assert.Equal("<Camera />", unreadable.XmlData);
            Assert.Equal(new MediaProcessorXml().Serialize(), m_role.SpecificXml);
        }

        [Fact]
        public void RefreshData_DropsTheLoadedConfigurationsForTheEntities()
        {
            m_presenter.Initialize(m_workspace, m_role);
            // Changed after loading, without the presenter knowing; the loaded value was 800.
            m_agent.XmlData = new MediaProcessorAgentXml { RtspPort = 900 }.Serialize();

            m_presenter.RefreshData();
            m_presenter.SaveData();

            // RefreshData has to reload the agent, or SaveData would write the stale 800 back.
            Assert.Equal(900, MediaProcessorAgentXml.Deserialize(m_agent.XmlData).RtspPort);
        }

        [Fact]
        public void Initialize_RejectsAMissingWorkspaceOrRole()
        {
            Assert.Throws<ArgumentNullException>("workspace", () => m_presenter.Initialize(null, m_role));
            // The null role is checked on the statistics presenter; given a name, Assert.Throws
            // also requires ParamName to match it.
            Assert.Throws<ArgumentNullException>("boMediaProcessor", () => new MediaProcessorAgentStatisticsPresenter().Initialize(m_workspace, null));
        }
    }
}
