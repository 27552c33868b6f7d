using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Impedance tool
    /// </summary>
    [DataContract]
    public class Impedance : NormalToolControl
    {
        /// <summary>
        /// New Impedance object
        /// </summary>
        public Impedance()
        {

        }

        /// <summary>
        /// Copy Impedance object
        /// </summary>
        /// <param name="tool">source Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public Impedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
