using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Cyclic Voltammetry tool
    /// </summary>
    [DataContract]
    public class CyclicVoltammetry : NormalToolControl
    {
        /// <summary>
        /// New Cyclic Voltammetry object
        /// </summary>
        public CyclicVoltammetry()
        {

        }

        /// <summary>
        /// Copy Cyclic Voltammetry object
        /// </summary>
        /// <param name="tool">source Cyclic Voltammetry object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public CyclicVoltammetry(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
