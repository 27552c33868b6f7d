using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// High Bandwidth tool
    /// </summary>
    [DataContract]
    public class HighBandwidth : SwitchMatrixToolControl
    {
        /// <summary>
        /// New High Bandwidth object
        /// </summary>
        public HighBandwidth()
        {

        }

        /// <summary>
        /// Copy High Bandwidth object
        /// </summary>
        /// <param name="tool">source High Bandwidth object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public HighBandwidth(SwitchMatrixToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
