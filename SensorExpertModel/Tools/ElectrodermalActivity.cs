using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Electrodermal Activity tool
    /// </summary>
    [DataContract]
    public class ElectrodermalActivity : NormalToolControl
    {
        /// <summary>
        /// New Electrodermal Activity object
        /// </summary>
        public ElectrodermalActivity()
        {

        }

        /// <summary>
        /// Copy Electrodermal Activity object
        /// </summary>
        /// <param name="tool">source Electrodermal Activity object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public ElectrodermalActivity(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
