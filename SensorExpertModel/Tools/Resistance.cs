using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Resistance tool
    /// </summary>
    [DataContract]
    public class Resistance : NormalToolControl
    {
        /// <summary>
        /// New Resistance object
        /// </summary>
        public Resistance()
        {

        }

        /// <summary>
        /// Copy Resistance object
        /// </summary>
        /// <param name="tool">source resistance object</param>
        /// <param name="isCopyValue">need to copy object data</param>
        public Resistance(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
