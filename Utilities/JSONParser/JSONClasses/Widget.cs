using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// The control of a setting; Initval and the option values are numbers as text.
    /// </summary>
    [DataContract]
    public class Widget
    {
        [DataMember(Name = "Type")]
        public string Type { get; set; }

        [DataMember(Name = "Min")]
        public double Min { get; set; }

        [DataMember(Name = "Max")]
        public double Max { get; set; }

        [DataMember(Name = "Visibility")]
        public string Visibility { get; set; }

        [DataMember(Name = "Initval")]
        public string Initval { get; set; }

        [DataMember(Name = "Optionslist")]
        public Optionslist[] Optionslist { get; set; }
    }
}
