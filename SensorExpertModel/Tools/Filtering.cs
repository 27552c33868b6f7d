using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Filtering tool
    /// </summary>
    [DataContract]
    public class Filtering : NormalToolControl
    {
        /// <summary>
        /// New Filtering object
        /// </summary>
        public Filtering()
        {

        }

        /// <summary>
        /// Copy Filtering object
        /// </summary>
        /// <param name="tool">Filtering object</param>
        /// <param name="isCopyValue">need to copy filtering values</param>
        public Filtering(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
