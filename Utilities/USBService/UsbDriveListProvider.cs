using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utilities.USBService
{
    /// <summary>
    /// Lists the removable drives (USB sticks, boards in mass-storage mode) that are ready.
    /// </summary>
    public static class UsbDriveListProvider
    {
        public static List<DriveInfo> GetAllRemovableDrives()
        {
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).ToList();
        }
    }
}
