using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A tool group; GroupType is a ToolGroupType name with spaces.
    /// </summary>
    [DataContract]
    public class Toolgroupslist
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "GroupType")]
        public string GroupType { get; set; }

        [DataMember(Name = "Toolslist")]
        public Toolslist[] Toolslist { get; set; }
    }
}
