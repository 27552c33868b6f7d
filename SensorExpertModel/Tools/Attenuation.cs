using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Attenuation tool
    /// </summary>
    [DataContract]
    public class Attenuation : NormalToolControl
    {
        /// <summary>
        /// New Attenuation object
        /// </summary>
        public Attenuation()
        {

        }

        /// <summary>
        /// Copy Attenuation object
        /// </summary>
        /// <param name="tool">source Attenuation object</param>
        /// <param name="isCopyValue">need to copy values</param>
        public Attenuation(NormalToolControl tool, bool isCopyValue) : base(tool, isCopyValue)
        {

        }
    }
}
