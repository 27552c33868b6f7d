/*
 * Applies downloaded updates. It copies the firmware file into the installed application's
 * "Firmware Files" folder and runs the application installer elevated, recording each applied
 * version in the application settings. Both steps read from the local folders that FTPAccess
 * downloads into, using the file names in the FTPJSONStructure given to the constructor, so the
 * matching download must have finished first. RemoveDownloadedFiles deletes that whole local
 * folder afterward.
 */
using SensorPal.Update.JSONParser;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace SensorPal.Update
{
    public class InstallationProcess
    {
        private static List<Task> TaskList = new List<Task>();

        private FTPJSONStructure info;

        public InstallationProcess(FTPJSONStructure info)
        {
            this.info = info;
        }

        /// <summary>
        /// Applies the same containment rule as in FTPAccess: the combined path must stay inside
        /// folder, or the method throws InvalidDataException.
        /// </summary>
        private static string GetLocalFilePath(string folder, string fileName)
        {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("File name points outside the target folder.");
            }
            return fullPath;
        }

        /// <summary>
        /// Returns true once the copy succeeds; a missing install_dir.txt, a missing source file or
        /// a failed copy throws to the caller instead.
        /// </summary>
        public bool RunInstallFirmware()
        {
            string[] info_ver = info.FirmwareVersion.LatestVersion.Split('.');
            string[] curr_ver = Properties.Settings.Default.FirmwareVersion.Split('.');

            string firmwareDest = String.Empty;
            string firmwareLocation = String.Empty;

            //Get destination directory path
            string installDirFile = Path.Combine(FTPAccess.appDataFolderPath, @"install_dir.txt");

            //Get firmware source file
            firmwareLocation = GetLocalFilePath(FTPAccess.appDataFirmwareFolderPath, info.FirmwareVersion.LatestFileName);

            using (StreamReader file = File.OpenText(installDirFile))
            {
                string installDir = "";
                // Each line overwrites firmwareDest, so only the last line counts. An empty file
                // leaves firmwareDest empty, and File.Copy then throws ArgumentException.
                while ((installDir = file.ReadLine()) != null)
                {
                    firmwareDest = GetLocalFilePath(Path.Combine(installDir, "Firmware Files"), info.FirmwareVersion.LatestFileName);
                }
            }

            //Copy file from source to destination paths
            File.Copy(firmwareLocation, firmwareDest, true);

            bool result = true;
            if (result)
            {
                // Updater.GetFirmwareCurrentVersion reads this saved value, so later checks
                // compare against the version just installed.
                Properties.Settings.Default.FirmwareVersion = info.FirmwareVersion.LatestVersion;
                Properties.Settings.Default.Save();
            }

            return result;
        }

        /// <summary>
        /// Returns true or throws: a nonzero exit code or a failure to start ends in the catch
        /// block, so false is never returned.
        /// </summary>
        public bool RunInstallApplication()
        {
            string[] info_ver = info.ApplicationVersion.LatestVersion.Split('.');
            string[] curr_ver = Properties.Settings.Default.ApplicationVersion.Split('.');

            bool result = false;
            Process p = new Process();
            try
            {
                p.StartInfo.FileName = GetLocalFilePath(FTPAccess.appDataInstallerFolderPath, info.ApplicationVersion.LatestFileName);
                p.StartInfo.Arguments = "/c /S /v/qn";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.CreateNoWindow = true;
                // The "runas" verb takes effect only when UseShellExecute is true, and it asks for
                // elevation before the installer starts.
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.Verb = "runas";
                p.Start();
                // Blocks the calling thread until the installer process exits.
                p.WaitForExit();

                if (p.ExitCode != 0)
                {
                    p.Dispose();
                    result = false;
                    throw new Exception("An error has occurred");
                }

                p.Dispose();
                result = true;
                if (result)
                {
                    Properties.Settings.Default.ApplicationVersion = info.ApplicationVersion.LatestVersion;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception e)
            {
                try
                {
                    if (p != null)
                    {
                        p.Dispose();
                    }
                }
                catch (Exception) { }
                // The rethrow keeps only the message; for a nonzero exit, that message is "An
                // error has occurred".
                throw new Exception(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Recursively deletes the whole local update folder, including the Installer and Firmware
        /// subfolders and install_dir.txt.
        /// </summary>
        public static void RemoveDownloadedFiles()
        {
            try
            {
                string directory = FTPAccess.appDataFolderPath;
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }
                // If the folder still exists after the first recursive delete, a second delete is
                // attempted before giving up.
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
