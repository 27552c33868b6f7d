using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Square Wave
    /// </summary>
    [DataContract]
    public class SquareWaveVoltammetry : NormalToolControl
    {
        /// <summary>
        /// New Square Wave object
        /// </summary>
        public SquareWaveVoltammetry()
        {

        }

        /// <summary>
        /// Copy 
        /// </summary>
        /// <param name="tool">source tool</param>
        /// <param name="isCopyValue">need to copy values</param>
        public SquareWaveVoltammetry(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
