using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A bit field of a register, from Start to Stop bit.
    /// </summary>
    [DataContract]
    public class RegisterField
    {
        [DataMember(Name = "Id")]
        public string Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Desc")]
        public string Desc { get; set; }

        [DataMember(Name = "Start")]
        public string Start { get; set; }

        [DataMember(Name = "Stop")]
        public string Stop { get; set; }

        [DataMember(Name = "Uidisplay")]
        public Uidisplay Uidisplay { get; set; }
    }
}
