/*
 * Holds one register as read by the DataContract JSON serializer; each member is filled from the
 * key named in its DataMember attribute and stays null when that key is missing.
 */
using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A register of the register map; Address and DefaultValue are hexadecimal text.
    /// </summary>
    [DataContract]
    public class Register
    {
        [DataMember(Name = "Id")]
        public string Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Desc")]
        public string Desc { get; set; }

        [DataMember(Name = "Mode")]
        public string Mode { get; set; }

        /// <summary>
        /// Kept as text like every member here, so any parsing into a number is left to the code
        /// that reads it.
        /// </summary>
        [DataMember(Name = "Address")]
        public string Address { get; set; }

        [DataMember(Name = "Size")]
        public string Size { get; set; }

        [DataMember(Name = "DefaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Null when the register has no Fields key, so check it before iterating.
        /// </summary>
        [DataMember(Name = "Fields")]
        public RegisterField[] Fields { get; set; }
    }
}
