using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Electrode Config tool
    /// </summary>
    [DataContract]
    public class ElectrodeConfig : NormalToolControl
    {
        /// <summary>
        /// New Electrode Config object
        /// </summary>
        public ElectrodeConfig()
        {

        }

        /// <summary>
        /// Copy Electrode Config object
        /// </summary>
        /// <param name="tool">source Electrode Config object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public ElectrodeConfig(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
