// Stand-in for the Security Center directory as the Config Tool hands it to a plug-in: the workspace,
// the proxy and its entity manager over an in-memory cache of role, agent and server entities that
// the caller (the example or a test) fills, and the events and queries of that cache.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Lantedor.Epsilon.Common.Interfaces.Workspace;
using Lantedor.Sentinel.Common.Interfaces.ReportQuery;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities;
using Lantedor.Synergis.Common.Interfaces.DatastoreProxy.EventArgs;
using Lantedor.Synergis.Routables.Actions;
using Lantedor.Synergis.Routables.Events;
using Lantedor.Synergis.Routables.Notifications;

namespace Lantedor.Epsilon.Common.Interfaces.Workspace
{
    /// <summary>The Config Tool's workspace.</summary>
    public interface IWorkspace
    {
        IDatastoreProxy Proxy { get; }
    }
}

namespace Lantedor.Synergis.Common.Interfaces.DatastoreProxy
{
    /// <summary>The proxy to the Security Center's entity cache.</summary>
    public interface IDatastoreProxy
    {
        EntityManager EntityManager { get; }
    }

    /// <summary>A workspace and its proxy over an in-memory entity cache.</summary>
    public class DirectoryWorkspace : IWorkspace, IDatastoreProxy
    {
        public IDatastoreProxy Proxy => this;

        public EntityManager EntityManager { get; } = new EntityManager();
    }

    /// <summary>The entity cache.</summary>
    public class EntityManager
    {
        private readonly Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();

        /// <summary>Raised when entities of the cache changed.</summary>
        public event EventHandler<EntityInvalidatedEventArgs> EntityInvalidated;

        public T Add<T>(T entity) where T : Entity
        {
            m_entities[entity.EntityGuid] = entity;
            return entity;
        }

        /// <summary>Gets the entity, or null when it is unknown or not a T.</summary>
        public T GetEntity<T>(Guid guid) where T : class => m_entities.TryGetValue(guid, out var entity) ? entity as T : null;

        public IEnumerable<Guid> GetEntityGuids<T>() => m_entities.Values.Where(entity => entity is T).Select(entity => entity.EntityGuid);

        /// <summary>Prefetches entities: the in-memory cache holds them all already.</summary>
        public void EntityQuery(EntityQuery.EntityGuidQuery query)
        {
        }

        /// <summary>Tells the listeners that an entity changed.</summary>
        public void Invalidate(Guid guid, EntityType type, ValidFlags flags) =>
            EntityInvalidated?.Invoke(this, new EntityInvalidatedEventArgs(new[] { new EventUpdateData(type, guid, flags) }));
    }
}

namespace Lantedor.Synergis.Common.Interfaces.DatastoreProxy.EventArgs
{
    public class EntityInvalidatedEventArgs : System.EventArgs
    {
        public EntityInvalidatedEventArgs(IEnumerable<EventUpdateData> updates) => Updates = updates;

        public IEnumerable<EventUpdateData> Updates { get; }
    }
}

namespace Lantedor.Synergis.Routables.Events
{
    /// <summary>One changed entity and what changed in it.</summary>
    public class EventUpdateData
    {
        public EventUpdateData(EntityType entityType, Guid entityGuid, ValidFlags validFlag)
        {
            EntityType = entityType;
            EntityGuid = entityGuid;
            ValidFlag = validFlag;
        }

        public EntityType EntityType { get; }

        public Guid EntityGuid { get; }

        public ValidFlags ValidFlag { get; }

        public bool IsFlagSet(ValidFlags flag) => (ValidFlag & flag) == flag;
    }
}

namespace Lantedor.Sentinel.Common.Interfaces.ReportQuery
{
    public static class EntityQuery
    {
        /// <summary>A query for entities by guid.</summary>
        public class EntityGuidQuery
        {
            public void AddQuery(Guid guid, EntityType type, ValidFlags flags)
            {
            }
        }
    }
}

namespace Lantedor.Synergis.Common.Interfaces.DatastoreProxy.Entities
{
    public interface IBORole
    {
        Guid EntityGuid { get; }

        /// <summary>Gets the guids of the role's agents.</summary>
        IEnumerable<Guid> Agents { get; }

        /// <summary>Gets the agent guids by the guid of their server.</summary>
        IDictionary<Guid, Guid> AgentServers { get; }

        string SpecificXml { get; set; }

        string XmlStatistics { get; }

        bool Running { get; }

        T GetSpecificDeserializeXml<T>(Func<string, T> deserialize);

        void SendAction(ActionBase action);
    }

    public interface IBOAgent
    {
        Guid ServerId { get; }

        string XmlData { get; set; }
    }

    public interface IBOServer
    {
        string Name { get; }

        bool Running { get; }

        List<NetworkInterfaceInfo> NetworkInterfaces { get; }

        /// <summary>Gets the ports already configured on the server.</summary>
        List<ushort> GetListOfConfiguredPorts();
    }

    /// <summary>An entity of the in-memory cache.</summary>
    public abstract class Entity
    {
        public Guid EntityGuid { get; } = Guid.NewGuid();
    }

    public class Role : Entity, IBORole
    {
        private readonly EntityManager m_manager;

        public Role(EntityManager manager) => m_manager = manager;

        public IEnumerable<Guid> Agents => AgentServers.Values;

        public IDictionary<Guid, Guid> AgentServers { get; } = new Dictionary<Guid, Guid>();

        public string SpecificXml { get; set; }

        /// <summary>Gets or sets the statistics that the role reports when asked.</summary>
        public string XmlStatistics { get; set; }

        public bool Running { get; set; }

        public List<ActionBase> SentActions { get; } = new List<ActionBase>();

        public T GetSpecificDeserializeXml<T>(Func<string, T> deserialize) => deserialize(SpecificXml);

        public void SendAction(ActionBase action)
        {
            SentActions.Add(action);
            if (action is MediaProcessorRoleStatisticsAction)
            {
                // As the server, the role answers later: its statistics changed.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    m_manager.Invalidate(EntityGuid, EntityType.Role, ValidFlags.ActiveFeatureVersion)));
            }
        }
    }

    public class Agent : Entity, IBOAgent
    {
        public Guid ServerId { get; set; }

        public string XmlData { get; set; }
    }

    public class Server : Entity, IBOServer
    {
        public string Name { get; set; }

        public bool Running { get; set; }

        public List<NetworkInterfaceInfo> NetworkInterfaces { get; } = new List<NetworkInterfaceInfo>();

        public List<ushort> ConfiguredPorts { get; } = new List<ushort>();

        public List<ushort> GetListOfConfiguredPorts() => ConfiguredPorts;
    }
}
