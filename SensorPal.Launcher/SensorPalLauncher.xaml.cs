/*
 * Drives the launcher window: a background loop runs the updater's check, and updater events are
 * posted to the UI dispatcher to toggle the busy overlay, the cancel button and the version texts.
 * Every availability refresh also starts a single polling task that blocks Update and Start while
 * the main application is running from the expected folder. The buttons either start an update on
 * a worker thread, set the shared cancel flag, or launch the application and shut the launcher
 * down. Downloaded files are removed when the window closes.
 */
using SensorPal.Update;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace SensorPal.Launcher
{
    /// <summary>
    /// Interaction logic for SensorPalLauncher.xaml
    /// </summary>
    public partial class SensorPalLauncher : Window
    {
        public const string APPLICATION_EXE_NAME = "SensorPal.exe";
        /// <summary>
        /// Resolves the executable one folder above the launcher's own. Directory.GetParent on a
        /// base directory that ends in a separator returns that same directory, so for
        /// C:\X\Launcher\ the path becomes C:\X\SensorPal.exe.
        /// </summary>
        private string applicationExeFullPath = string.Format("{0}\\{1}", Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName, APPLICATION_EXE_NAME);

        private Updater updater = new Updater();

        /// <summary>
        /// Holds the polling task from CheckIfApplicationIsOpen. Null means no poll is running,
        /// which lets that method start at most one at a time, and the task sets it back to null
        /// when it ends.
        /// </summary>
        private Task applicationIsOpenChecker = null; 

        // Variables used for testing
        private int testCounter;
        //End of testing variables.
        public SensorPalLauncher()
        {
            InitializeComponent();

            // Runs before the update loop starts, so the install-location file is rewritten on
            // every launch.
            CreateInstallDir();

            BeginUpdateStateMachine();

            // updater busy check calls can be slow. this is a happy medium to show the user something while they wait.
            BusyIndicator.BusyContent = "Verifying Version";

            // Every handler only posts work to the dispatcher, so the updater may raise these
            // events from any thread.
            updater.EventNotify += Updater_EventNotify;
            updater.EventNotifyUpdateAvailability += Updater_EventNotifyUpdateAvailability;
            updater.EventNotifyUpdaterBusy += Updater_EventNotifyUpdaterBusy;
            StartButton.Content = $"Start {FTPAccess.applicationName}";
            Closing += UpdaterWindow_Closing;
        }

        ~SensorPalLauncher()
        {
            updater.EventNotify -= Updater_EventNotify;
        }

        private void Updater_EventNotify(string message)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                BusyIndicator.BusyContent = message;
            }));
        }

        private void Updater_EventNotifyUpdateAvailability(UpdateAvailability updateAvailability)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                HasAvailableUpdate(updateAvailability == UpdateAvailability.UpdateAvailable);
                UpdateVersionDisplays();
            }));
        }

        private void Updater_EventNotifyUpdaterBusy(UpdaterBusy updaterBusy)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A check or a download shows the overlay, and only a download also shows the
                // cancel button. Any other busy value means the work has ended, so the overlay and
                // the cancel button are hidden and availability is recomputed.
                if (updaterBusy == UpdaterBusy.Busy ||  updaterBusy == UpdaterBusy.Downloading)
                {
                    BusyIndicator.IsBusy = true;

                    if (updaterBusy == UpdaterBusy.Downloading)
                    {
                        //Enable the cancel download button
                        this.CancelDownloadButton.Visibility = Visibility.Visible; 
                    }

                    return;
                }

                BusyIndicator.IsBusy = false;
                //Make sure when the update finishes disable the cancel since there is nothing to cancel.
                this.CancelDownloadButton.Visibility = Visibility.Collapsed;
                // Recomputing here also starts the running-application poll, so the buttons
                // reflect both the new versions and whether the application is open.
                HasAvailableUpdate(updater.HasApplicationLatestUpdate() || updater.HasFirmwareLatestUpdate(), true, true);
                UpdateVersionDisplays();
            }));
        }

        private void BeginUpdateStateMachine()
        {
            Task.Run(new Action(() =>
            {
                // Calls RunUpdateCheck while the updater reports Start. A check ends in Verify (an
                // update is available) or Terminate, so the loop ends once the updater has left
                // Start.
                do
                {
                    if (updater.CurrentState == State.Start)
                    {
                        updater.RunUpdateCheck();
                    }
                } while (updater.CurrentState == State.Start);

                // After a two-second pause the version texts are refreshed once more.
                // UpdateVersionDisplays posts to the dispatcher, so calling it from this worker is
                // allowed.
                Thread.Sleep(2000);
                UpdateVersionDisplays();

                }));
        }
        private void CreateInstallDir()
        {
            string directory = FTPAccess.appDataFolderPath;
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // This is a place where we can store state information between sessions (currently only used to know 
            // how to uninstall ourselves).
            string filename = "install_dir.txt";
            // The same place InstallationProcess reads it from.
            string fullfilepath = Path.Combine(directory, filename);

            try
            {
                //save value to file
                using (FileStream fstream = File.Create(fullfilepath))
                {
                    // File.Create truncates any earlier content, so the file holds only the
                    // working directory of the latest launch.
                    byte[] data = new UTF8Encoding(true).GetBytes(Directory.GetCurrentDirectory());
                    fstream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                // A failure here propagates out of the constructor before the update loop starts.
                throw;
            }
        }

        private void UpdateVersionDisplays()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // If any version query throws, the texts after it and the availability refresh are
                // skipped for this call.
                try
                {
                    GuiCurrentVersion.Text = $"GUI current version: {updater.GetApplicationCurrentVersion()}";
                    GuiNewVersion.Text = $"GUI available version: {updater.GetApplicationLatestVersion()}";
                    FirmwareCurrentVersion.Text = $"Firmware current version: {updater.GetFirmwareCurrentVersion()}";
                    FirmwareNewVersion.Text = $"Firmware available version: {updater.GetFirmwareLatestVersion()}";

                    HasAvailableUpdate(updater.HasApplicationLatestUpdate() || updater.HasFirmwareLatestUpdate());
                }
                catch (Exception e)
                {

                }
            }));
        }

        /// <summary>
        /// hasAvailable enables Update only when at least one latest version is not "-". For
        /// example, an application latest of "-" with a firmware latest of "2.1" and hasAvailable
        /// true gives an enabled button and red text, while both "-" gives a disabled button and
        /// orange text whatever hasAvailable is. With toggleUpToDateText false the text and
        /// indicator are left untouched, and with checkIfApplicationOpen false no poll is started.
        /// </summary>
        private void HasAvailableUpdate(bool hasAvailable, bool toggleUpToDateText = true, bool checkIfApplicationOpen = true)
        {
            if (hasAvailable && (!updater.GetApplicationLatestVersion().Equals("-") || !updater.GetFirmwareLatestVersion().Equals("-")))//Do not even bother if the version can't be retrieved.
            {
                UpdateButton.IsEnabled = true;

                if (toggleUpToDateText)
                {
                    UpToDate.Text = "A new version is available. Update now!";
                    UpToDateIndicator.BrushColor = Brushes.Red;
                }
            }
            else
            {
                UpdateButton.IsEnabled = false;
                if (toggleUpToDateText)
                {
                    if (updater.GetApplicationLatestVersion().Equals("-") && updater.GetFirmwareLatestVersion().Equals("-"))
                    {
                        UpToDate.Text = "Cannot retrieve update information";
                        UpToDateIndicator.BrushColor = Brushes.DarkOrange;
                    }
                    else
                    {
                        UpToDate.Text = "You're up to date!";
                        UpToDateIndicator.BrushColor = Brushes.Green;
                    }
                }
            }

            if (checkIfApplicationOpen)
            {
                CheckIfApplicationIsOpen();
            }
        }

        /// <summary>
        /// While a matching process exists, the poll disables Update and Start and shows a message
        /// every second. Once none is found, it re-enables Start, recomputes the Update state
        /// without starting another poll, hides the message and ends. Dispatcher.Invoke blocks the
        /// worker until each UI update finishes.
        /// </summary>
        private void CheckIfApplicationIsOpen()
        {
            if (applicationIsOpenChecker == null )
            {
                applicationIsOpenChecker = Task.Run(new Action(() =>
                {
                    Boolean foundIt = false;
                    int sleepAmount = 1000;

                    do
                    {
                        foundIt = false;

                        var applicationDirectory = Path.GetDirectoryName(applicationExeFullPath);
                        var fileName = Path.GetFileNameWithoutExtension(applicationExeFullPath).ToLower();
                        // Processes are found by the application name and counted only if their
                        // module path lies under the executable's directory, so a program with the
                        // same name elsewhere is ignored. One whose module cannot be read (elevated,
                        // other bitness, just exited) is counted, and each process is released.
                        var procs = Process.GetProcessesByName(FTPAccess.applicationName);

                        foreach (var proc in procs)
                        {
                            try
                            {
                                if (proc.MainModule.FileName.StartsWith(applicationDirectory, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    foundIt = true;
                                }
                            }
                            catch (Exception)
                            {
                                foundIt = true;
                            }
                            finally
                            {
                                proc.Dispose();
                            }
                        }

                        if (foundIt)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                UpdateButton.IsEnabled = false;
                                StartButton.IsEnabled = false;
                                if (updater.HasApplicationLatestUpdate() || updater.HasFirmwareLatestUpdate())
                                {
                                    ErrorMessage.Visibility = Visibility.Visible;
                                    ErrorMessage.Text = $"Please close {FTPAccess.applicationName} before attempting to update.";
                                }
                                else
                                {
                                    ErrorMessage.Visibility = Visibility.Visible;
                                    ErrorMessage.Text = $"{FTPAccess.applicationName} is open.";
                                }
                            }));
                            Thread.Sleep(sleepAmount);
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                StartButton.IsEnabled = true;

                                HasAvailableUpdate(updater.HasApplicationLatestUpdate() || updater.HasFirmwareLatestUpdate(), true, false);
                                ErrorMessage.Visibility = Visibility.Collapsed;
                            }));
                        }
                    } while (foundIt);
                    applicationIsOpenChecker = null;
                }));
            }
        }


        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // Disables Update without changing the status text, and by default starts the
            // running-application poll, before the update runs on a worker.
            HasAvailableUpdate(false, false);
            
            Task.Run(new Action(() =>
            {
                updater.RunUpdate();
            }));
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            Process appProcess = new Process
            {
                StartInfo = { FileName = applicationExeFullPath},

            };
            appProcess.Start();

            // Shutdown is posted rather than called directly, so it runs after this click handler
            // returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                Application.Current.Shutdown();
            }));
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                InstallationProcess.RemoveDownloadedFiles();
            }
            catch
            {
                // If we fail for some reason then just ignore it. It might be
                // because there are no files to remove. 
            }

            Application.Current.Shutdown();
        }

        private void CancelDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // The static flag on FTPAccess is the only link to the download. The button is visible
            // only while a download is reported and is hidden again once the updater leaves that
            // busy state.
            FTPAccess.cancelDownload = true; 
        }

        private void UpdaterWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                InstallationProcess.RemoveDownloadedFiles();
            }
            catch (Exception)
            {
                // If we fail for some reason then just ignore it. It might be
                // because there are no files to remove. 
            }
        }
    }
}
