using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Four Wire Impedance tool
    /// </summary>
    [DataContract]
    public class FourWireImpedance : NormalToolControl
    {
        /// <summary>
        /// New Four Wire Impedance object
        /// </summary>
        public FourWireImpedance()
        {

        }

        /// <summary>
        /// Copy Four Wire Impedance object
        /// </summary>
        /// <param name="tool">source Four Wire Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public FourWireImpedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
