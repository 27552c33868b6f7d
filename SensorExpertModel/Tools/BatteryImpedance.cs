using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Battery Impedance tool
    /// </summary>
    [DataContract]
    public class BatteryImpedance : NormalToolControl
    {
        /// <summary>
        /// New Battery Impedance object
        /// </summary>
        public BatteryImpedance()
        {

        }

        /// <summary>
        /// Copy Battery Impedance object
        /// </summary>
        /// <param name="tool">source Battery Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public BatteryImpedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
