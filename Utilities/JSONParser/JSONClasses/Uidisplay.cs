/*
 * Holds how one register field is shown, read from that field's Uidisplay key by the DataContract
 * JSON serializer.
 */
using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// How a register field is shown.
    /// </summary>
    [DataContract]
    public class Uidisplay
    {
        [DataMember(Name = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// Min and Max are numbers, not text; missing keys leave them 0.
        /// </summary>
        [DataMember(Name = "Min")]
        public double Min { get; set; }

        [DataMember(Name = "Max")]
        public double Max { get; set; }

        [DataMember(Name = "Options")]
        public Options[] Options { get; set; }
    }
}
