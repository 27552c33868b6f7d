using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// Where a rule's tool must stand, relative to a tool or tool group.
    /// </summary>
    [DataContract]
    public class Position
    {
        [DataMember(Name = "Place")]
        public string Place { get; set; }

        [DataMember(Name = "Type")]
        public string Type { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }
    }
}
