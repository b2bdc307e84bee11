// Stand-in for the enumerations of the Lantedor SDK that the plug-in uses.
using System;

namespace Lantedor.Synergis.Common.Enumerations
{
    public enum EntityType { Unknown, Network, Server, Role }

    /// <summary>What changed in an entity, or what part of it a query asks for.</summary>
    [Flags]
    public enum ValidFlags
    {
        CameraCaptureCard = 1 << 0,
        TVCard = 1 << 1,
        NVR = 1 << 2,
        Local = 1 << 3,
        NameOrShortName = 1 << 4,
        Started = 1 << 5,
        Name = 1 << 6,
        Commissioned = 1 << 7,
        EntityConfig = 1 << 8,
        ActiveFeatureVersion = 1 << 9,
    }

    public enum ActionType { MediaProcessorRoleStatistics }

    public enum FieldRangeType { GreaterThanOrEqual, LessThanOrEqual }
}

namespace Lantedor.Sentinel.Common.Enumerations.Images
{
    public enum SmallImage { AgentMediaProcessor, Statistics, Server, ServerStopped }
}
