using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Chrono Amperometry tool
    /// </summary>
    [DataContract]
    public class ChronoAmperometry : NormalToolControl
    {
        /// <summary>
        /// New Chrono Amperometry object
        /// </summary>
        public ChronoAmperometry()
        {

        }

        /// <summary>
        /// Copy Chrono Amperometry object
        /// </summary>
        /// <param name="tool">source Chrono Amperometry object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public ChronoAmperometry(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
