using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Cell Off tool
    /// </summary>
    [DataContract]
    public class CellOff : NormalToolControl
    {
        /// <summary>
        /// New Cell Off object
        /// </summary>
        public CellOff()
        {

        }

        /// <summary>
        /// Copy Cell Off object
        /// </summary>
        /// <param name="tool">source Cell Off object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public CellOff(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
