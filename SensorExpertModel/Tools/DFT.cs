using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// DFT tool
    /// </summary>
    [DataContract]
    public class DFT : NormalToolControl
    {
        /// <summary>
        /// New DFT object
        /// </summary>
        public DFT()
        {

        }

        /// <summary>
        /// Copy DFT object
        /// </summary>
        /// <param name="tool">source DFT object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public DFT(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
