using System.Runtime.Serialization;

namespace SensorExpertModel
{
    /// <summary>
    /// Application settings kept in Config.json
    /// </summary>
    [DataContract]
    public class Configuration
    {
        /// <summary>
        /// Gets or sets the COM port of the last application exit
        /// </summary>
        [DataMember]
        public string COMPort { get; set; }
    }
}
