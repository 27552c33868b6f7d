/*
 * Holds one tool of a tool group, each member read by the DataContract JSON serializer from the
 * key its DataMember attribute names.
 */
using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A tool of a tool group.
    /// </summary>
    [DataContract]
    public class Toolslist
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Icon")]
        public string Icon { get; set; }

        [DataMember(Name = "HelpLink")]
        public string HelpLink { get; set; }

        /// <summary>
        /// The only member that is not text or an array; a missing key leaves it false.
        /// </summary>
        [DataMember(Name = "IsLocked")]
        public bool IsLocked { get; set; }

        [DataMember(Name = "Toolstatus")]
        public string Toolstatus { get; set; }

        [DataMember(Name = "SVGFilePath")]
        public string SVGFilePath { get; set; }

        /// <summary>
        /// Null when the tool has no Subtoolslist key.
        /// </summary>
        [DataMember(Name = "Subtoolslist")]
        public Subtoolslist[] Subtoolslist { get; set; }
    }
}
