using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// Root of the register map part of the tools file.
    /// </summary>
    [DataContract]
    public class RegisterFieldMapping
    {
        [DataMember(Name = "RegBlocks")]
        public RegBlocks[] RegBlocks { get; set; }
    }
}
