using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Linear Sweep Voltammetry tool
    /// </summary>
    [DataContract]
    public class LinearSweepVoltammetry : NormalToolControl
    {
        /// <summary>
        /// New Linear Sweep Voltammetry object
        /// </summary>
        public LinearSweepVoltammetry()
        {

        }

        /// <summary>
        /// Copy Linear Sweep Voltammetry object
        /// </summary>
        /// <param name="tool">source Linear Sweep Voltammetry object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public LinearSweepVoltammetry(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
