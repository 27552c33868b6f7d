using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// Root of the tools part of the tools file.
    /// </summary>
    [DataContract]
    public class ToolsData
    {
        [DataMember(Name = "SequenceToolsList")]
        public MeasurementSequenceTools SequenceToolsList { get; set; }
    }
}
