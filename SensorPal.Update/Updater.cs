/*
 * Runs an update check and update through a Stateless state machine whose state is kept in the
 * public CurrentState field. RunUpdateCheck moves from Start to Verify: leaving Start fetches the
 * info file, and entering Verify compares the published application and firmware versions with the
 * installed ones, then either waits for RunUpdate or goes to Terminate. RunUpdate moves to
 * Download, which fetches whichever payloads are newer and then enters Installation, which applies
 * them and ends in Terminate. Every step runs synchronously on the calling thread, including the
 * two-second pauses, and progress is reported only through the three events.
 */
using SensorPal.Update.JSONParser;
using Stateless;
using System;
using System.IO;
using System.Threading;

namespace SensorPal.Update
{
    public enum Trigger
    {
        StartProcess,
        InfoAvailable,
        InfoNull,
        NoInfoChange,
        ToInstall,
        NotToInstall,
        FinishedInstall,
        FailedInstall
    }

    public enum State
    {
        Start,
        Verify,
        Download,
        Installation,
        Terminate
    }

    /// <summary>
    /// Reported through EventNotifyUpdaterBusy: Downloading just before each payload download, Busy
    /// during other work, and Idle when a step ends.
    /// </summary>
    public enum UpdaterBusy
    {
        Idle,
        Busy,
        Downloading
    }

    public enum UpdateAvailability
    {
        UpdateNotAvailable,
        UpdateAvailable
    }

    public class Updater
    {
        /// <summary>
        /// The machine reads and writes this field through the accessors given in the constructor.
        /// Start is the enum's first member, so a new Updater begins in Start.
        /// </summary>
        public State CurrentState;
        private readonly StateMachine<State, Trigger> machine;

        private FTPJSONStructure info;
        private InstallationProcess install;

        private int installAttemptCount;
        /// <summary>
        /// Installation proceeds only while installAttemptCount is below this value; when the guard
        /// fails, no trigger is fired and the machine stays in Installation.
        /// </summary>
        private int installAttemptMax = 1;

        public delegate void Notify(string message);
        public event Notify EventNotify;

        public delegate void NotifyUpdateAvailability(UpdateAvailability updateAvailability);
        public event NotifyUpdateAvailability EventNotifyUpdateAvailability;

        public delegate void NotifyUpdaterBusy(UpdaterBusy updaterBusy);
        public event NotifyUpdaterBusy EventNotifyUpdaterBusy;

        #region Raise Event Notify
        private void RaiseNotifyEvent(string msg)
        {
            if(EventNotify != null) EventNotify(msg);
        }
        #endregion

        #region Raise Notify State
        private void RaiseNotifyStateEvent(UpdateAvailability updateAvailability)
        {
            if (EventNotifyUpdateAvailability != null) EventNotifyUpdateAvailability(updateAvailability);
        }
        #endregion

        #region Raise Notify Updater State
        private void RaiseNotifyUpdaterBusy(UpdaterBusy updaterBusy)
        {
            if (EventNotifyUpdaterBusy != null) EventNotifyUpdaterBusy(updaterBusy);
        }
        #endregion

        public Updater()
        {
            // Supplying a getter and a setter makes Stateless keep its state in CurrentState
            // rather than internally.
            machine = new StateMachine<State, Trigger>(() => CurrentState, s => CurrentState = s);
            ConfigureMachine();
        }

        public string GetFirmwareCurrentVersion()
        {
            return Properties.Settings.Default.FirmwareVersion;
        }

        /// <summary>
        /// Returns "-" when there is no info, when the version is blank, or when FirmwareVersion is
        /// null (the resulting NullReferenceException is caught); VersionIsHigher treats "-" as "no
        /// update".
        /// </summary>
        public string GetFirmwareLatestVersion()
        {
            string retVal = "-";
            try
            {
                if (info != null)
                {
                    if (!String.IsNullOrWhiteSpace(info.FirmwareVersion.LatestVersion))
                    {
                        retVal = info.FirmwareVersion.LatestVersion;
                    }
                }
            }
            catch (Exception)
            {
                retVal = "-";
            }
            return retVal;
        }

        public bool HasFirmwareLatestUpdate()
        {
            string firmware_latestVersion = GetFirmwareLatestVersion();
            string firmware_currentVersion = GetFirmwareCurrentVersion();
            // The installed version is passed first and the published version second, so true
            // means the published version is newer.
            if (VersionIsHigher(firmware_currentVersion, firmware_latestVersion))
            {
                return true;
            }
            return false;
        }

        public string GetApplicationCurrentVersion()
        {
            // If the file is missing, empty or unreadable, "0.0.0" is returned, so any published
            // version with a nonzero part counts as newer.
            string retVal = "0.0.0";
            try
            {
                // For a base directory C:\App\bin\, GetParent returns C:\App\bin because of the
                // trailing separator, and its Parent is C:\App, so the file read is
                // C:\App\software_version.txt.
                string path = String.Format(@"{0}\software_version.txt", Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName);
                if (File.Exists(path))
                {
                    using (var reader = new StreamReader(path))
                    {
                        // Only the first line is read.
                        retVal = reader.ReadLine() ?? retVal;
                        reader.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error has occured while getting current application version.\n" + e.Message);
            }
            return retVal;
        }

        public string GetApplicationLatestVersion()
        {
            string retVal = "-";
            try
            {
                if (info != null)
                {
                    if (!String.IsNullOrWhiteSpace(info.ApplicationVersion.LatestVersion))
                    {
                        retVal = info.ApplicationVersion.LatestVersion;
                    }
                }
            }
            catch (Exception)
            {
                retVal = "-";
            }
            return retVal;
        }

        public bool HasApplicationLatestUpdate()
        {
            string application_latestVersion = GetApplicationLatestVersion();
            string application_currentVersion = GetApplicationCurrentVersion();
            if (VersionIsHigher(application_currentVersion, application_latestVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares dot-separated parts numerically from left to right, padding the shorter version
        /// with zeros. For example, current "1.2" against "1.10.0" differs first at part two, where
        /// 10 &gt; 2, so the result is true. "1.2.0" against "1.2" ties on every part, so the
        /// result is false.
        /// </summary>
        private bool VersionIsHigher(string current, string toCompare)
        {
            bool result = false;

            if (String.Equals(toCompare, "-"))
            {
                result = false;
            }
            else
            if (current.Equals(toCompare))
            {
                result = false;
            }
            else
            {
                string[] currentVersion = current.Split('.');
                string[] updateVersion = toCompare.Split('.');

                int maxIteration = currentVersion.Length > updateVersion.Length ? currentVersion.Length : updateVersion.Length;
                for (int i = 0; i < maxIteration; i++)
                {
                    int currentVal = 0, updateVal = 0;
                    if (i < currentVersion.Length)
                    {
                        // TryParse leaves 0 for a non-numeric part, so "1.x" compares like "1.0".
                        Int32.TryParse(currentVersion[i], out currentVal);
                    }

                    if (i < updateVersion.Length)
                    {
                        Int32.TryParse(updateVersion[i], out updateVal);
                    }

                    if (updateVal < currentVal)
                    {
                        result = false;
                        break;
                    }
                    else 
                    if (updateVal > currentVal)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private void ConfigureMachine()
        {
            // Start permits only StartProcess. Once the machine has left Start, calling
            // RunUpdateCheck has no permitted transition, and Stateless throws
            // InvalidOperationException for such a trigger by default.
            machine.Configure(State.Start)
                .Permit(Trigger.StartProcess, State.Verify)
                .OnExit(() =>
                {
                    RaiseNotifyUpdaterBusy(UpdaterBusy.Busy);
                    RaiseNotifyEvent("Retrieving Information");
                    info = FTPAccess.GetInfoFile();
                });

            // When an update is found, the entry action fires no trigger, so the machine stays in
            // Verify until RunUpdate fires InfoAvailable.
            machine.Configure(State.Verify)
                .Permit(Trigger.InfoAvailable, State.Download)
                .Permit(Trigger.InfoNull, State.Terminate)
                .Permit(Trigger.NoInfoChange, State.Terminate)
                .OnEntry(() =>
                {
                    CurrentState = State.Verify;
                    Thread.Sleep(2000);
                    if (info != null)
                    {
                        if (HasFirmwareLatestUpdate() || HasApplicationLatestUpdate())
                        {
                            RaiseNotifyEvent("Update Available");
                            RaiseNotifyStateEvent(UpdateAvailability.UpdateAvailable);
                        }
                        else
                        {
                            // The NoInfoChange trigger is fired before UpdateNotAvailable is
                            // raised.
                            machine.Fire(Trigger.NoInfoChange);
                            RaiseNotifyStateEvent(UpdateAvailability.UpdateNotAvailable);
                        }
                    }
                    else
                    {
                        RaiseNotifyEvent("No Update Available");
                        RaiseNotifyStateEvent(UpdateAvailability.UpdateNotAvailable);
                        machine.Fire(Trigger.InfoNull);
                    }
                    RaiseNotifyUpdaterBusy(UpdaterBusy.Idle);
                });

            machine.Configure(State.Download)
                .Permit(Trigger.ToInstall, State.Installation)
                .Permit(Trigger.NotToInstall, State.Terminate)
                .OnEntry(() =>
                {
                    try
                    {
                        // Cleared once here, before the cancel button shows, so a click at any point of the download counts.
                        FTPAccess.cancelDownload = false;
                        RaiseNotifyUpdaterBusy(UpdaterBusy.Busy);
                        RaiseNotifyEvent("Downloading");
                        Thread.Sleep(2000);
                        // The handler forwards FTPAccess progress messages through this instance's
                        // EventNotify; the finally block removes it, so handlers do not pile up
                        // over repeated runs.
                        FTPAccess.EventNotify += FTPAccess_EventNotify;
                        // The application is downloaded before the firmware, and each check
                        // re-reads the versions, so only the parts that are newer are fetched.
                        if (HasApplicationLatestUpdate())
                        {
                            RaiseNotifyUpdaterBusy(UpdaterBusy.Downloading);
                            RaiseNotifyEvent("Application Downloading. Please wait.");
                            FTPAccess.GetInstaller();
                        }
                        if (HasFirmwareLatestUpdate())
                        {
                            RaiseNotifyUpdaterBusy(UpdaterBusy.Downloading);
                            RaiseNotifyEvent("Firmware Downloading. Please wait.");
                            FTPAccess.GetFirmware();
                        }
                        machine.Fire(Trigger.ToInstall);
                    }
                    catch (Exception)
                    {
                        RaiseNotifyEvent("Failed to download");
                        // Any exception, including a user cancellation, moves the machine to
                        // Terminate without installing anything.
                        machine.Fire(Trigger.NotToInstall);
                    }
                    finally
                    {
                        FTPAccess.EventNotify -= FTPAccess_EventNotify;
                        RaiseNotifyUpdaterBusy(UpdaterBusy.Idle);
                    }
                });

            machine.Configure(State.Installation)
                .Permit(Trigger.FinishedInstall, State.Terminate)
                .PermitReentry(Trigger.FailedInstall)
                .OnEntry(() =>
                {
                    try
                    {
                        RaiseNotifyUpdaterBusy(UpdaterBusy.Busy);
                        CurrentState = State.Installation;
                        Thread.Sleep(2000);
                        install = new InstallationProcess(info);
                        // installAttemptCount is never changed in this code, so this guard
                        // compares 0 with installAttemptMax.
                        if (installAttemptCount < installAttemptMax)
                        {
                            if (HasApplicationLatestUpdate())
                            {
                                RaiseNotifyEvent("Installing");
                                // RunInstallApplication returns true or throws, so an installer
                                // failure reaches the catch block rather than the else branch.
                                if (install.RunInstallApplication())
                                {
                                    RaiseNotifyEvent("Application installation finished");
                                }
                                else
                                {
                                    RaiseNotifyEvent("Application installation failed");
                                }
                                Thread.Sleep(2000);
                            }
                            if (HasFirmwareLatestUpdate())
                            {
                                RaiseNotifyEvent("Installing");
                                if (install.RunInstallFirmware())
                                {
                                    RaiseNotifyEvent("Firmware installation finished");
                                }
                                else
                                {
                                    RaiseNotifyEvent("Firmware installation failed");
                                }
                                Thread.Sleep(2000);
                            }
                            // Both a completed run and the catch block fire FinishedInstall, so
                            // Installation always ends in Terminate once the guard passes.
                            machine.Fire(Trigger.FinishedInstall);
                        }
                    }
                    catch (Exception e)
                    {
                        RaiseNotifyEvent("Installation failed" + string.Format("\n{0}", e.Message));
                        Thread.Sleep(2000);
                        machine.Fire(Trigger.FinishedInstall);
                    }
                    finally
                    {
                        RaiseNotifyUpdaterBusy(UpdaterBusy.Idle);
                    }
                });

            // From Terminate, only InfoAvailable is permitted. RunUpdate there downloads again
            // using the info already held, and with nothing newer it passes through Download and
            // Installation without doing any work.
            machine.Configure(State.Terminate)
                .Permit(Trigger.InfoAvailable, State.Download)
                .OnEntry(() =>
                {
                    Thread.Sleep(2000);
                    CurrentState = State.Terminate;
                    RaiseNotifyUpdaterBusy(UpdaterBusy.Idle);
                });
        }

        private void FTPAccess_EventNotify(string message)
        {
            RaiseNotifyEvent(message);
        }

        /// <summary>
        /// Valid only while the machine is in Start.
        /// </summary>
        public void RunUpdateCheck()
        {
            machine.Fire(Trigger.StartProcess);
        }

        /// <summary>
        /// Valid from Verify or Terminate; from Start, no transition for InfoAvailable is
        /// configured.
        /// </summary>
        public void RunUpdate()
        {
            machine.Fire(Trigger.InfoAvailable);
        }

    }
}
