using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// The firmware versions file.
    /// </summary>
    [DataContract]
    public class FirmwareVersions
    {
        [DataMember(Name = "Version")]
        public string Version { get; set; }
    }
}
