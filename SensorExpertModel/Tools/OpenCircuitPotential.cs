using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Open Circuit Potential tool
    /// </summary>
    [DataContract]
    public class OpenCircuitPotential : NormalToolControl
    {
        /// <summary>
        /// New Open Circuit Potential object
        /// </summary>
        public OpenCircuitPotential()
        {

        }

        /// <summary>
        /// Copy Open Circuit Potential object
        /// </summary>
        /// <param name="tool">source Open Circuit Potential object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public OpenCircuitPotential(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
