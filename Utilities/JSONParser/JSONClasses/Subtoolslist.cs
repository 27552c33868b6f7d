using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A setting of a tool, passed to the technique by its Name.
    /// </summary>
    [DataContract]
    public class Subtoolslist
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Unit")]
        public string Unit { get; set; }

        [DataMember(Name = "HelpLink")]
        public string HelpLink { get; set; }

        [DataMember(Name = "SubToolGroupName")]
        public string SubToolGroupName { get; set; }

        [DataMember(Name = "SubToolGroupState")]
        public string SubToolGroupState { get; set; }

        [DataMember(Name = "Widget")]
        public Widget Widget { get; set; }
    }
}
