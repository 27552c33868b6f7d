using System.Runtime.Serialization;

namespace Utilities.JSONParser.JSONClasses
{
    /// <summary>
    /// The tool groups of the tool box.
    /// </summary>
    [DataContract]
    public class Measurementsteps
    {
        [DataMember(Name = "DefaultHelpLink")]
        public string DefaultHelpLink { get; set; }

        [DataMember(Name = "Toolgroupslist")]
        public Toolgroupslist[] Toolgroupslist { get; set; }
    }
}
