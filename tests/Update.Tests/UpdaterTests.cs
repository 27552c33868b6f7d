/*
 * Runs the updater as the launcher drives it (RunUpdateCheck, then RunUpdate, watching its events), and the
 * downloads its Download state starts, against a local FTP server (ftpserver.py, pyftpdlib) whose folder is
 * laid out as FTPAccess reads it. The fixture points the settings, the application-data folder (XDG_DATA_HOME)
 * and the server at temporary places.
 */
using SensorPal.Update;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Update.Tests
{
    public sealed class FtpServerFixture : IDisposable
    {
        public const string InstallerName = "SensorPalSetup_2.6.0.0.exe";
        public const string FirmwareName = "firmware_1.1.hex";
        /// <summary>
        /// Each fixture gets its own temporary folder with a fresh GUID. Settings, application data
        /// and the FTP tree are all placed under it, so separate runs do not collide.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "UpdateTests_" + Guid.NewGuid().ToString("N"));
        public readonly string ServerApp;
        /// <summary>The folder GetApplicationCurrentVersion reads software_version.txt from.</summary>
        public readonly string AppFolder = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;
        /// <summary>
        /// This is 50000 bytes of generated content. Its size is what the progress message in
        /// NewerVersions_DownloadedAndInstalled reports as 50 KB, and the test compares the
        /// installed file with it byte for byte.
        /// </summary>
        public readonly byte[] Firmware = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
        public readonly ApplicationSettingsBase Settings;
        private readonly Process server;

        /// <summary>
        /// xUnit builds this fixture once for the whole UpdaterTests class. The server, settings
        /// and folders are therefore shared by every test, and each test calls Prepare to reset
        /// what it depends on.
        /// </summary>
        public FtpServerFixture()
        {
            // Before anything touches FTPAccess or the settings, which read this folder once.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            string ftpRoot = Path.Combine(Root, "ftp");
            // Installers sit under MicroConverter/SensorPal/SensorPal_installers. Firmware sits
            // beside that folder, in MicroConverter/SensorPal_firmware.
            ServerApp = Path.Combine(ftpRoot, "MicroConverter", "SensorPal");
            Directory.CreateDirectory(Path.Combine(ServerApp, "SensorPal_installers"));
            Directory.CreateDirectory(Path.Combine(ftpRoot, "MicroConverter", "SensorPal_firmware"));
            // The installer taken from the test output is stored under InstallerName, the
            // versioned name that Prepare's information file points to.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SensorPalSetup.exe"), Path.Combine(ServerApp, "SensorPal_installers", InstallerName));
            File.WriteAllBytes(Path.Combine(ftpRoot, "MicroConverter", "SensorPal_firmware", FirmwareName), Firmware);

            // Python is started with the script, the FTP root, a user name and a password as
            // arguments. Standard output is redirected so the port can be read, and standard input
            // so that Dispose can close it.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftpserver.py")}\" \"{ftpRoot}\" tester secret")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // ReadLine blocks until the server writes its first line, which is taken as the port
            // number. Because of this, FtpHost is only set once the server has printed it.
            string port = server.StandardOutput.ReadLine();

            // The settings object is reached by reflection, through the type's full name and its
            // static Default property.
            Settings = (ApplicationSettingsBase)typeof(FTPAccess).Assembly.GetType("SensorPal.Update.Properties.Settings").GetProperty("Default").GetValue(null);
            Settings["FtpHost"] = "127.0.0.1:" + port;
            Settings["FtpUserName"] = "tester";
            Settings["FtpPassWord"] = "secret";
            // The program's folder as it ships: Firmware Files beside SensorPal.exe.
            Directory.CreateDirectory(Path.Combine(AppFolder, "Firmware Files"));
        }

        /// <summary>
        /// Installed application 2.5.3.1 with firmware 1.0; the server offers the given versions (no info
        /// file when null). Writes install_dir.txt as the launcher does.
        /// </summary>
        public void Prepare(string appLatest, string firmwareLatest)
        {
            File.WriteAllText(Path.Combine(AppFolder, "software_version.txt"), "2.5.3.1\n");
            Settings["ApplicationVersion"] = "2.5.3.1";
            Settings["FirmwareVersion"] = "1.0";
            string info = Path.Combine(ServerApp, "SensorPal_Information.json");
            // This removes any information file left by an earlier test. File.Delete does not
            // throw when the file is absent, so this is harmless on the first run.
            File.Delete(info);
            if (appLatest != null)
            {
                File.WriteAllText(info, "{\"ApplicationVersion\":{\"LatestVersion\":\"" + appLatest + "\",\"LatestFileName\":\"" + InstallerName +
                    "\",\"LatestNotes\":\"\"},\"FirmwareVersion\":{\"LatestVersion\":\"" + firmwareLatest + "\",\"LatestFileName\":\"" + FirmwareName + "\",\"LatestNotes\":\"\"}}");
            }
            Directory.CreateDirectory(FTPAccess.appDataFolderPath);
            File.WriteAllText(Path.Combine(FTPAccess.appDataFolderPath, "install_dir.txt"), AppFolder);
        }

        public void Dispose()
        {
            server.StandardInput.Close();
            server.WaitForExit(5000);
            File.Delete(Path.Combine(AppFolder, "software_version.txt"));
            // AppFolder lies outside Root, so the files the fixture made there are removed
            // separately. Deleting Root then takes the FTP tree and the data folder together.
            Directory.Delete(Path.Combine(AppFolder, "Firmware Files"), true);
            Directory.Delete(Root, true);
        }
    }

    public class UpdaterTests : IClassFixture<FtpServerFixture>
    {
        private readonly FtpServerFixture ftp;
        /// <summary>
        /// xUnit creates a new instance for every test. Each test therefore starts with a fresh
        /// Updater and empty lists, while still sharing the fixture.
        /// </summary>
        private readonly Updater updater = new Updater();
        private readonly List<string> messages = new List<string>();
        private readonly List<UpdaterBusy> busy = new List<UpdaterBusy>();
        private readonly List<UpdateAvailability> availability = new List<UpdateAvailability>();

        public UpdaterTests(FtpServerFixture ftp)
        {
            this.ftp = ftp;
            // These three handlers record every message, busy state and availability event, which
            // the assertions then inspect.
            updater.EventNotify += m => messages.Add(m);
            updater.EventNotifyUpdaterBusy += b => busy.Add(b);
            updater.EventNotifyUpdateAvailability += a => availability.Add(a);
        }

        [Fact]
        public void NoInfoFileOnServer_NoUpdateAvailable()
        {
            ftp.Prepare(null, null);
            updater.RunUpdateCheck();

            Assert.Contains("No Update Available", messages);
            // Assert.Single fails unless exactly one availability event was raised, and it returns
            // that event.
            Assert.Equal(UpdateAvailability.UpdateNotAvailable, Assert.Single(availability));
            Assert.Equal(State.Terminate, updater.CurrentState);
            Assert.Equal("-", updater.GetApplicationLatestVersion());
        }

        [Fact]
        public void SameVersionsOnServer_NoUpdate()
        {
            ftp.Prepare("2.5.3.1", "1.0");
            updater.RunUpdateCheck();

            Assert.Equal(UpdateAvailability.UpdateNotAvailable, Assert.Single(availability));
            // DoesNotContain matches whole list elements. A "No Update Available" message would
            // not count as "Update Available" here.
            Assert.DoesNotContain("Update Available", messages);
            Assert.Equal("2.5.3.1", updater.GetApplicationLatestVersion());
            Assert.False(updater.HasApplicationLatestUpdate() || updater.HasFirmwareLatestUpdate());
            Assert.Equal(State.Terminate, updater.CurrentState);
        }

        [Fact]
        public void NewerVersions_DownloadedAndInstalled()
        {
            ftp.Prepare("2.6.0.0", "1.1");
            updater.RunUpdateCheck();
            Assert.Contains("Update Available", messages);
            Assert.Equal(UpdateAvailability.UpdateAvailable, Assert.Single(availability));
            // When an update is found, the check stops in Verify, and RunUpdate continues from
            // there.
            Assert.Equal(State.Verify, updater.CurrentState);

            updater.RunUpdate();

            Assert.Contains(UpdaterBusy.Downloading, busy);
            // The firmware is 50000 bytes, so at least one progress message must end with "out of
            // 50 KB".
            Assert.Contains(messages, m => m.StartsWith("Downloaded ") && m.EndsWith(" out of 50 KB"));
            Assert.Contains("Application installation finished", messages);
            Assert.Contains("Firmware installation finished", messages);
            // The installer run must have updated software_version.txt in AppFolder to the new
            // application version.
            Assert.Equal("2.6.0.0", updater.GetApplicationCurrentVersion());
            Assert.Equal(ftp.Firmware, File.ReadAllBytes(Path.Combine(ftp.AppFolder, "Firmware Files", FtpServerFixture.FirmwareName)));
            Assert.Equal("1.1", updater.GetFirmwareCurrentVersion());
            Assert.Equal("2.6.0.0", ftp.Settings["ApplicationVersion"]);
            Assert.Equal(State.Terminate, updater.CurrentState);
        }

        [Fact]
        public void CancelAsSoonAsTheButtonShows_FailsToDownload()
        {
            // The server's firmware version equals the installed 1.0, so only the application is
            // out of date.
            ftp.Prepare("2.6.0.0", "1.0");
            updater.RunUpdateCheck();
            // The launcher shows its Cancel button at Downloading.
            updater.EventNotifyUpdaterBusy += b => { if (b == UpdaterBusy.Downloading) FTPAccess.cancelDownload = true; };

            updater.RunUpdate();

            Assert.DoesNotContain(messages, m => m.StartsWith("Downloaded "));
            Assert.Contains("Failed to download", messages);
            Assert.DoesNotContain("Installing", messages);
            Assert.Equal("2.5.3.1", updater.GetApplicationCurrentVersion());
            Assert.True(updater.HasApplicationLatestUpdate());
            Assert.Equal(State.Terminate, updater.CurrentState);
        }

        [Fact]
        public void NoInfoFileAtDownload_FailsWithTheReason()
        {
            ftp.Prepare(null, null);

            // GetInstaller and GetFirmware are called directly, without an update check first.
            // With no information file on the server, each one throws a plain Exception carrying
            // this message.
            Assert.Equal("Could not retrieve the update information.", Assert.Throws<Exception>(() => FTPAccess.GetInstaller()).Message);
            Assert.Equal("Could not retrieve the update information.", Assert.Throws<Exception>(() => FTPAccess.GetFirmware()).Message);
        }
    }
}
