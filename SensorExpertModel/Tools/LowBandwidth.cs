using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Low Bandwidth tool
    /// </summary>
    [DataContract]
    public class LowBandwidth : SwitchMatrixToolControl
    {
        /// <summary>
        /// New object of LowBandwidth
        /// </summary>
        public LowBandwidth()
        {

        }

        /// <summary>
        /// Copy object of LowBandwidth
        /// </summary>
        /// <param name="tool">Low Bandwidth tool</param>
        /// <param name="isCopyValue">Need Copy value</param>
        public LowBandwidth(SwitchMatrixToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
