using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A step of the default sequence.
    /// </summary>
    [DataContract]
    public class Default
    {
        [DataMember(Name = "Stepname")]
        public string Stepname { get; set; }
    }
}
