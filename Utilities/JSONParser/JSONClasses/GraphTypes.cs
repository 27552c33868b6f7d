using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// The graphs of a measurement technique and their help pages.
    /// </summary>
    [DataContract]
    public class GraphTypes
    {
        [DataMember(Name = "MeasurementTechnique")]
        public string MeasurementTechnique { get; set; }

        [DataMember(Name = "TechniqueGraphTypes")]
        public string[] TechniqueGraphTypes { get; set; }

        [DataMember(Name = "TechniqueGraphTypesHelpPath")]
        public string[] TechniqueGraphTypesHelpPath { get; set; }
    }
}
