using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Body Impedance tool
    /// </summary>
    [DataContract]
    public class BodyImpedance : NormalToolControl
    {
        /// <summary>
        /// New Body Impedance object
        /// </summary>
        public BodyImpedance()
        {

        }

        /// <summary>
        /// Copy Body Impedance object
        /// </summary>
        /// <param name="tool">source Body Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public BodyImpedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
