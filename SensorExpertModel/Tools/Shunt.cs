using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Shunt tool
    /// </summary>
    [DataContract]
    public class Shunt : NormalToolControl
    {
        /// <summary>
        /// New Shunt object
        /// </summary>
        public Shunt()
        {

        }

        /// <summary>
        /// Copy shunt object
        /// </summary>
        /// <param name="tool">shunt source</param>
        /// <param name="isCopyValue">need to copy shunt data</param>
        public Shunt(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
