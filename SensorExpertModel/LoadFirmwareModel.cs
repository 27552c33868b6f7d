using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SensorExpertModel
{
    /// <summary>
    /// Model of the load firmware dialog
    /// </summary>
    public class LoadFirmwareModel
    {
        /// <summary>
        /// Counts the removable devices
        /// </summary>
        /// <param name="drives">removable drives, may be null</param>
        /// <returns>number of drives</returns>
        public int CountRemovableDevices(IEnumerable<DriveInfo> drives)
        {
            return drives?.Count() ?? 0;
        }
    }
}
