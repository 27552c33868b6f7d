/*
 * Downloads the update description and the update payloads over FTP into a per-user local
 * application data folder. GetInfoFile fetches a JSON file and deserializes it into
 * FTPJSONStructure, returning null on any failure. GetInstaller and GetFirmware each call
 * GetInfoFile again, build a file URL from the file name it returns, ask the server for the file
 * size, then stream the file to disk while raising progress text through EventNotify. All state is
 * static and shared: the connection settings, the local folder paths, the last URL built in
 * ftpUrl, and the cancelDownload flag that the read loops check between chunks.
 */
using SensorPal.Update.JSONParser;
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace SensorPal.Update
{
    public static class FTPAccess
    {
        public delegate void Notify(string message);
        /// <summary>
        /// Because the event is static, a handler stays attached across every download in the
        /// process until it is removed; Updater adds its handler before a download pass and removes
        /// it afterward.
        /// </summary>
        public static event Notify EventNotify;

        #region FTP Properties

        public static string applicationName = "SensorPal";
        /// <summary>
        /// These values are copied from application settings once, when the type is initialized, so
        /// later changes to the settings are not seen here unless the fields are reassigned.
        /// </summary>
        public static string fileName = Properties.Settings.Default.FtpFileName; //"SensorPal_Information.json";
        public static string firmwareFolderName = Properties.Settings.Default.FtpFirmwareFolderName; //"SensorPal_firmware";
        public static string installerFolderName = Properties.Settings.Default.FtpInstallerFolderName;
        public static string username = Properties.Settings.Default.FtpUserName;
        public static string password = Properties.Settings.Default.FtpPassWord;
        public static string ftpHost = Properties.Settings.Default.FtpHost; //"ftp.northwind.example", may carry ":port"
        #endregion

        public static string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string appDataFolderPath = Path.Combine(appDataPath, string.Format(@"DortaTor\{0}", applicationName));
        /// <summary>
        /// Path.Combine returns its second argument when that argument is rooted, and
        /// appDataFolderPath is already absolute, so this resolves to appDataFolderPath followed by
        /// \Installer; the firmware path below works the same way.
        /// </summary>
        public static string appDataInstallerFolderPath = Path.Combine(appDataPath, string.Format(@"{0}\Installer", appDataFolderPath));
        public static string appDataFirmwareFolderPath = Path.Combine(appDataPath, string.Format(@"{0}\Firmware", appDataFolderPath));
        public static string ftpParentUrl = "MicroConverter";
        /// <summary>
        /// Each of the three fetch methods overwrites this field, so it holds whichever URL was
        /// built last.
        /// </summary>
        public static string ftpUrl = null;
        /// <summary>
        /// The download loops test this flag before every chunk read. While it stays true, any
        /// download stops before its first read and throws a cancellation.
        /// </summary>
        public static bool cancelDownload = false;

        /// <summary>
        /// Resolves fileName inside folder and rejects any name that resolves elsewhere. For
        /// example, with folder C:\Data\Installer and name ..\x.exe, the full path is
        /// C:\Data\x.exe, which lacks the C:\Data\Installer\ prefix, so the method throws. A rooted
        /// name also fails, because Path.Combine then returns the name itself.
        /// </summary>
        private static string GetLocalFilePath(string folder, string fileName)
        {
            // The appended separator keeps a sibling folder from matching the prefix; for example,
            // C:\Data\InstallerOld\a would otherwise pass as being inside C:\Data\Installer.
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("File name points outside the target folder.");
            }
            return fullPath;
        }

        #region Raise Event Notify
        private static void RaiseNotifyEvent(string msg)
        {
            // When no handler is attached, the message is dropped.
            if (EventNotify != null)
            {
                EventNotify(msg);
            }
        }
        #endregion

        public static FTPJSONStructure GetInfoFile()
        {
            ftpUrl = string.Format("ftp://{0}{1}{5}/{2}/{3}/{4}",
                username, @"@", ftpParentUrl, applicationName, fileName, ftpHost);

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpUrl);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = new NetworkCredential(username, password);
            // ASCII transfer mode is used for this text file, passive mode lets the client open
            // the data connection, and a null Proxy bypasses any default proxy.
            request.UseBinary = false;
            request.UsePassive = true;

            request.Proxy = null;
            try
            {
                using(FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                    using (Stream responseStream = response.GetResponseStream())
                        using (StreamReader sr = new StreamReader(responseStream))
                        {
                            string json = sr.ReadToEnd();
                            // The downloaded text is re-encoded as UTF-8 bytes because
                            // DataContractJsonSerializer.ReadObject reads from a stream, not from
                            // a string.
                            using (MemoryStream ms = new MemoryStream(new UTF8Encoding().GetBytes(json)))
                            {
                                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FTPJSONStructure));
                                return (FTPJSONStructure)serializer.ReadObject(ms);
                            }
                        }
            }
            catch (Exception)
            {
                // Every failure, whether a network, login, missing-file or JSON error, becomes
                // null, which callers treat as "no information".
                return null;
            }
        }

        /// <summary>
        /// Requires the info file to be readable, because the installer's file name comes from it;
        /// a null result throws before any request is sent.
        /// </summary>
        public static void GetInstaller()
        {
            FTPJSONStructure info = GetInfoFile();
            if (info == null)
            {
                throw new Exception("Could not retrieve the update information.");
            }

            ftpUrl = string.Format("ftp://{0}{1}{6}/{2}/{3}/{4}/{5}",
                username, @"@", ftpParentUrl, applicationName, installerFolderName, info.ApplicationVersion.LatestFileName, ftpHost);

            NetworkCredential credentials = new NetworkCredential(username, password);

            //For Getting File Size
            WebRequest wr = WebRequest.Create(ftpUrl);
            wr.Credentials = credentials;
            wr.Method = WebRequestMethods.Ftp.GetFileSize;
            int fileSize;
            // The size is fetched in a separate request before the download, and it is used only
            // in the progress text.
            using (WebResponse sizeResponse = wr.GetResponse())
                fileSize = (int)sizeResponse.ContentLength;

            //For Downloading The File
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpUrl);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = credentials;

            Stream fileStream = null;
            try
            {
                // The name is validated before the folder is created, so a name that points
                // outside the folder throws before anything is written.
                string localLocation = GetLocalFilePath(appDataInstallerFolderPath, info.ApplicationVersion.LatestFileName);

                if (!Directory.Exists(appDataInstallerFolderPath))
                {
                    Directory.CreateDirectory(appDataInstallerFolderPath);
                }

                using (Stream stream = request.GetResponse().GetResponseStream())
                    using (fileStream = File.Create(localLocation))
                    {
                    byte[] buffer = new byte[10240];
                    int read;
                    // The flag is tested before Read, so once cancellation is set no further chunk
                    // is requested.
                    while ((!cancelDownload) && ((read = stream.Read(buffer, 0, buffer.Length)) > 0))
                    {
                        fileStream.Write(buffer, 0, read);
                        // Sizes use integer division by 1000. For example, 20480 bytes written out
                        // of 51200 reports "Downloaded 20.00 KB out of 51.00 KB".
                        RaiseNotifyEvent(string.Format("Downloaded {0} KB out of {1} KB", (fileStream.Position / 1000L).ToString("N"), (fileSize/1000).ToString("N")));
                        }
                        if (cancelDownload)
                        {
                            fileStream.Dispose();
                            throw new OperationCanceledException("Download canceled.");
                        }
                    }
            }
            catch (Exception e)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
                // Only the message survives this rethrow; the OperationCanceledException type and
                // the inner stack are lost to callers.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Follows the same steps as GetInstaller, but takes the file name from FirmwareVersion and
        /// writes into the firmware folder.
        /// </summary>
        public static void GetFirmware()
        {
            FTPJSONStructure info = GetInfoFile();
            if (info == null)
            {
                throw new Exception("Could not retrieve the update information.");
            }

            ftpUrl = string.Format("ftp://{0}{1}{5}/{2}/{3}/{4}",
                username, @"@", ftpParentUrl, firmwareFolderName, info.FirmwareVersion.LatestFileName, ftpHost);

            NetworkCredential credentials = new NetworkCredential(username, password);

            //For Getting File Size
            WebRequest wr = WebRequest.Create(ftpUrl);
            wr.Credentials = credentials;
            wr.Method = WebRequestMethods.Ftp.GetFileSize;
            int fileSize;
            using (WebResponse sizeResponse = wr.GetResponse())
                fileSize = (int)sizeResponse.ContentLength;

            //For Downloading The File
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpUrl);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = credentials;
            try
            {
                string localLocation = GetLocalFilePath(appDataFirmwareFolderPath, info.FirmwareVersion.LatestFileName);

                if (!Directory.Exists(appDataFirmwareFolderPath))
                {
                    Directory.CreateDirectory(appDataFirmwareFolderPath);
                }

                using (Stream stream = request.GetResponse().GetResponseStream())
                    using (Stream fileStream = File.Create(localLocation))
                    {
                        byte[] buffer = new byte[10240];
                        int read;
                        while ((!cancelDownload) && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream.Write(buffer, 0, read);
                            // Without the "N" format, the progress numbers print plainly here, for
                            // example "Downloaded 20 KB out of 51 KB".
                            RaiseNotifyEvent(string.Format("Downloaded {0} KB out of {1} KB", (fileStream.Position / 1000L), (fileSize / 1000)));
                        }
                        if (cancelDownload)
                        {
                            throw new OperationCanceledException("Download canceled.");
                        }
                    }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
