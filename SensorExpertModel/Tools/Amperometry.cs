using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Amperometry tool
    /// </summary>
    [DataContract]
    public class Amperometry : NormalToolControl
    {
        /// <summary>
        /// New Amperometry object
        /// </summary>
        public Amperometry()
        {

        }

        /// <summary>
        /// Copy Amperometry object
        /// </summary>
        /// <param name="tool">source Amperometry object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public Amperometry(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
