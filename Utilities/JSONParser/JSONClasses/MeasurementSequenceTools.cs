using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// The tool box, the default sequence, the sequence rules and the graph types.
    /// </summary>
    [DataContract]
    public class MeasurementSequenceTools
    {
        [DataMember(Name = "Defaultsequence")]
        public Default[] Defaultsequence { get; set; }

        [DataMember(Name = "Measurementsteps")]
        public Measurementsteps Measurementsteps { get; set; }

        [DataMember(Name = "ValidationRules")]
        public ValidationRules[] ValidationRules { get; set; }

        [DataMember(Name = "GraphTypes")]
        public GraphTypes[] GraphTypes { get; set; }
    }
}
