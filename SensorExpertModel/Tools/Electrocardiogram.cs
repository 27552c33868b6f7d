using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Electrocardiogram tool
    /// </summary>
    [DataContract]
    public class Electrocardiogram : NormalToolControl
    {
        /// <summary>
        /// New Electrocardiogram object
        /// </summary>
        public Electrocardiogram()
        {

        }

        /// <summary>
        /// Copy Electrocardiogram object
        /// </summary>
        /// <param name="tool">source Electrocardiogram object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public Electrocardiogram(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
