using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A choice of a setting: text shown and its value.
    /// </summary>
    [DataContract]
    public class Optionslist
    {
        [DataMember(Name = "Display")]
        public string Display { get; set; }

        [DataMember(Name = "ValidValue")]
        public string ValidValue { get; set; }
    }
}
