using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Cell On tool
    /// </summary>
    [DataContract]
    public class CellOn : NormalToolControl
    {
        /// <summary>
        /// New Cell On object
        /// </summary>
        public CellOn()
        {

        }

        /// <summary>
        /// Copy Cell On object
        /// </summary>
        /// <param name="tool">source Cell On object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public CellOn(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
