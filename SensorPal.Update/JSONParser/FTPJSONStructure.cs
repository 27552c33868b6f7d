/*
 * Data contract for the top-level JSON object that GetInfoFile downloads, holding one version
 * entry for the application and one for the firmware.
 */
using SensorPal.Update.JSONParser.JSONClasses;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SensorPal.Update.JSONParser
{
    [DataContract]
    public class FTPJSONStructure
    {
        [DataMember(Name = "ApplicationVersion")]
        public VersionStructure ApplicationVersion { get; set; }

        [DataMember(Name = "FirmwareVersion")]
        public VersionStructure FirmwareVersion { get; set; }
    }
}
