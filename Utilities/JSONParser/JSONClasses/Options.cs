using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A choice of a register field: text shown and the field value.
    /// </summary>
    [DataContract]
    public class Options
    {
        [DataMember(Name = "Display")]
        public string Display { get; set; }

        [DataMember(Name = "ValidValue")]
        public string ValidValue { get; set; }
    }
}
