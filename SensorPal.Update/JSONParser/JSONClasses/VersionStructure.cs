/*
 * Data contract for one version entry: the published version string, the file name to download,
 * and its notes text.
 */
using System.Runtime.Serialization;

namespace SensorPal.Update.JSONParser.JSONClasses
{
    [DataContract]
    public class VersionStructure
    {
        [DataMember(Name = "LatestVersion")]
        public string LatestVersion { get; set; }

        [DataMember(Name = "LatestFileName")]
        public string LatestFileName { get; set; }

        [DataMember(Name = "LatestNotes")]
        public string LatestNotes { get; set; }
    }
}
