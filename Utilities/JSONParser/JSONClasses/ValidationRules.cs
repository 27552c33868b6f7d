/*
 * Holds one entry of the ValidationRules array, each member read from the JSON key its DataMember
 * attribute names.
 */
using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A rule a measurement sequence must keep.
    /// </summary>
    [DataContract]
    public class ValidationRules
    {
        [DataMember(Name = "RuleType")]
        public string RuleType { get; set; }

        [DataMember(Name = "ToolGroup")]
        public string ToolGroup { get; set; }

        [DataMember(Name = "ToolName")]
        public string ToolName { get; set; }

        /// <summary>
        /// Text as in the JSON, not a number, so it must be parsed before any count is compared.
        /// </summary>
        [DataMember(Name = "ToolCount")]
        public string ToolCount { get; set; }

        [DataMember(Name = "RelatedData")]
        public string RelatedData { get; set; }

        /// <summary>
        /// Null when the rule has no Position key.
        /// </summary>
        [DataMember(Name = "Position")]
        public Position Position { get; set; }
    }
}
