using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// A block of registers of the register map.
    /// </summary>
    [DataContract]
    public class RegBlocks
    {
        [DataMember(Name = "Desc")]
        public string Desc { get; set; }

        [DataMember(Name = "Registers")]
        public Register[] Registers { get; set; }
    }
}
