using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// SwitchMatrix Tool
    /// </summary>
    [DataContract]
    public class SwitchMatrix : NormalToolControl
    {
        /// <summary>
        /// New Switch Matrix Object
        /// </summary>
        public SwitchMatrix()
        {

        }

        /// <summary>
        /// New Switch
        /// </summary>
        /// <param name="tool">source tool</param>
        /// <param name="isCopyValue">need to copy values</param>
        public SwitchMatrix(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
