// Stand-in for the Lantedor SDK's business objects: actions sent to a role, network card notifications,
// and the XML of the Media Processor role, its agents and its statistics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Lantedor.Synergis.Common.Enumerations;
using Lantedor.Synergis.Common.XmlBusinessObjects.VideoSurveillance;

namespace Lantedor.Synergis.Routables.Actions
{
    /// <summary>An action routed to an entity.</summary>
    public abstract class ActionBase
    {
        public Guid Recipient { get; set; }
    }

    /// <summary>Asks the Media Processor role for its statistics.</summary>
    public class MediaProcessorRoleStatisticsAction : ActionBase
    {
        public bool QuickRefresh { get; set; }
    }

    public static class ActionBuilder
    {
        /// <summary>Builds a new action of the given type.</summary>
        public static ActionBase Build(ActionType type) =>
            type == ActionType.MediaProcessorRoleStatistics ? new MediaProcessorRoleStatisticsAction() : null;
    }
}

namespace Lantedor.Synergis.Routables.Notifications
{
    /// <summary>A network card of a server.</summary>
    public class NetworkInterfaceInfo
    {
        public string Name { get; set; }

        public string PhysicalAddress { get; set; }
    }
}

namespace Lantedor.Synergis.Common.XmlBusinessObjects.VideoSurveillance
{
    /// <summary>Reads and writes business objects as XML.</summary>
    internal static class XmlText
    {
        /// <summary>Reads a T, or null when the text is not the XML of a T.</summary>
        public static T Deserialize<T>(string xml) where T : class
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentNullException)
            {
                return null;
            }
        }

        public static string Serialize(object value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }

    public class DataRange<T>
    {
        public DataRange()
        {
        }

        public DataRange(T lowerBound, FieldRangeType lowerType, T upperBound, FieldRangeType upperType)
        {
            LowerBound = lowerBound;
            LowerType = lowerType;
            UpperBound = upperBound;
            UpperType = upperType;
        }

        public T LowerBound { get; set; }

        public FieldRangeType LowerType { get; set; }

        public T UpperBound { get; set; }

        public FieldRangeType UpperType { get; set; }
    }

    /// <summary>The configuration of one Media Processor agent.</summary>
    public class MediaProcessorAgentXml
    {
        public ushort RtspPort { get; set; }

        public DataRange<ushort> UdpPortRange { get; set; } = new DataRange<ushort>(
            ushort.MinValue, FieldRangeType.GreaterThanOrEqual, ushort.MaxValue, FieldRangeType.LessThanOrEqual);

        /// <summary>Gets or sets the physical address of the multicast network card; null for any card.</summary>
        public string MulticastInterface { get; set; }

        public static MediaProcessorAgentXml Deserialize(string xml) => XmlText.Deserialize<MediaProcessorAgentXml>(xml);

        public string Serialize() => XmlText.Serialize(this);
    }

    /// <summary>The role's own configuration, which the agents page leaves as it is.</summary>
    public class MediaProcessorXml
    {
        public static MediaProcessorXml Deserialize(string xml) => XmlText.Deserialize<MediaProcessorXml>(xml);

        public string Serialize() => XmlText.Serialize(this);
    }
}

namespace Lantedor.VideoSurveillance.BusinessObjects
{
    /// <summary>The statistics that the Media Processor role reports.</summary>
    public class XmlMediaProcessorStats
    {
        public DateTime CaptureTime { get; set; }

        public List<XmlProcessorCores> ProcessorCoreStats { get; set; } = new List<XmlProcessorCores>();

        public static XmlMediaProcessorStats Deserialize(string xml) => XmlText.Deserialize<XmlMediaProcessorStats>(xml);
    }

    /// <summary>The load of one processor core.</summary>
    public class XmlProcessorCores
    {
        public int Core { get; set; }

        public double Usage { get; set; }
    }
}
