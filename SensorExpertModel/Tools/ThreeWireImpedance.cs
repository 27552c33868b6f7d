using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Three Wire Impedance tool
    /// </summary>
    [DataContract]
    public class ThreeWireImpedance : NormalToolControl
    {
        /// <summary>
        /// New Three Wire Impedance object
        /// </summary>
        public ThreeWireImpedance()
        {

        }

        /// <summary>
        /// Copy Three Wire Impedance object
        /// </summary>
        /// <param name="tool">source Three Wire Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public ThreeWireImpedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
