using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Bio Impedance tool
    /// </summary>
    [DataContract]
    public class BioImpedance : NormalToolControl
    {
        /// <summary>
        /// New Bio Impedance object
        /// </summary>
        public BioImpedance()
        {

        }

        /// <summary>
        /// Copy Bio Impedance object
        /// </summary>
        /// <param name="tool">source Bio Impedance object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public BioImpedance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
