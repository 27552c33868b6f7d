/*
 * Drives the firmware dialog. It reads the board's firmware version over the first serial port
 * that accepts a connection and the newest release version from the model. It compares the two and
 * reports the outcome through a shared feedback object. It then copies the only .hex file in a
 * local folder onto the removable drive the user selected. The checks run on construction and
 * again on Refresh. During the copy the close button is disabled through IsEnableClose.
 */
using System;
using SensorExpertGUI.ViewModel.Commands;
using System.Windows.Input;
using Utilities;
using Utilities.Feedback;
using SensorExpertModel;
using Utilities.DialogService;
using DeviceCommunication;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SensorExpertGUI.ViewModel.Dialogs.Firmware
{
    public class LoadFirmwareDialogViewModel : DialogViewModelBase<DialogResults>
    {
        #region Private Variables
        LoadFirmwareModel targetFirmwareModel;
        private string currentVersion = "0.0.0.0";
        private string latestVersion = "0.0.0.0";
        private string latestFileVersion;
        private string[] hexFilesPath;

        private MainModel main;

        private string selectedBoard;
        /// <summary>
        /// This folder is resolved against the process's current working directory when an update
        /// starts.
        /// </summary>
        private string firmwareSourceFolder = "Firmware Files";

        private string firmwareSourcePath;
        private string firmwareDestinationPath;
        #endregion
        #region Public Properties
        /// <summary>
        /// Both feedback objects are static, so every new dialog instance replaces the ones all
        /// instances share.
        /// </summary>
        public static FeedbackViewModel DeviceFeedback { get; set; }

        public static FeedbackViewModel VersionFeedback { get; set; }
        public BindingCommand RefreshCommand { get; set; }
        
        public BindingCommand UpdateFirmwareCommand { get; set; }
        public ICommand CloseDialogCommand { get; private set; }

        public UARTWrapper CheckCurrentVersion { get; set; }

        public IEnumerable<DriveInfo> BoardInfos
        {
            // Read live from the communication handler; LoadBoardInfos raises the change so the
            // list re-reads it after CheckBoards refreshes the devices.
            get => main.DeviceCommunicationHandler.RemovableDeviceAvailable;
        }

        private double progressBarValue;
        public double ProgressBarValue
        {
            get { return progressBarValue; }
            set { progressBarValue = value; RaisePropertyChanged("ProgressBarValue"); }
        }

        public string CurrentVersion
        {
            get { return currentVersion; }
            set { currentVersion = value; RaisePropertyChanged("CurrentVersion"); }
        }
        public string LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; RaisePropertyChanged("LatestVersion"); }
        }
        
        /// <summary>
        /// There is no setter, so every change to isEnableClose must be followed by
        /// RaisePropertyChanged("IsEnableClose") by hand.
        /// </summary>
        bool isEnableClose;
        public bool IsEnableClose { get { return isEnableClose; } }
        #endregion

        private void GetLatestVersion()
        {
            LatestVersion = main.GetLatestVersion();
        }

        private void GetCurrentVersion()
        {
            CurrentVersion = "0.0.0.0";
            main.DeviceCommunicationHandler.RefreshConnectedPorts();

            foreach (string available_port in main.DeviceCommunicationHandler.PortsAvailable)
            {
                bool result = false;
                try
                {
                    result = main.DeviceCommunicationHandler.ChangePort(available_port);
                    if (result == true)
                    {
                        CurrentVersion = main.DeviceCommunicationHandler.GetFirmwareVersion();
                        CurrentVersion = InsertDot(CurrentVersion);
                        break;
                    }
                }
                catch { }
            }
        }


        public string InsertDot(string version)
        {
            for (int i = 1; i <= 5; i+=2)
            {
                version = version.Insert(i, ".");
            }
            return version;
        }

        /// <summary>
        /// The firmware JSON is parsed before GetLatestVersion, so the latest version comes from a
        /// fresh parse.
        /// </summary>
        private void CheckFirmwareVersion()
        {
            GetCurrentVersion();
            main.jsonParser.ParseFirmwareJSONFile();
            GetLatestVersion();
            CompareVersion(CurrentVersion, LatestVersion);
        }

        private void CheckBoards()
        {
            main.DeviceCommunicationHandler.RefreshConnectedDevices();

            // Only the zero-device case gets a message; a connected board produces no feedback
            // here.
            if (targetFirmwareModel.CountRemovableDevices(main.DeviceCommunicationHandler.RemovableDeviceAvailable) == 0)
                DeviceFeedback.SetFeedback(FeedBackType.Warning, "No board detected. Please connect it via USB cable!", 5000);

        }

        private void CompareVersion(string tempCurrentVersion, string tempLatestVersion)
        {
            string outputComparison = "";
            if (tempCurrentVersion != "0.0.0.0" && tempLatestVersion != "0.0.0.0")
            {
                tempCurrentVersion = tempCurrentVersion.Replace(".", String.Empty);
                tempLatestVersion = tempLatestVersion.Replace(".", String.Empty);

                if (Int32.Parse(tempCurrentVersion) < Int32.Parse(tempLatestVersion))
                    outputComparison = "Update Required!";
                else
                    outputComparison = "";
            }
            else if (tempCurrentVersion != "0.0.0.0" && tempLatestVersion == "0.0.0.0")
                outputComparison = "No latest version detected.";
            else if (tempCurrentVersion == "0.0.0.0" && tempLatestVersion != "0.0.0.0")
                outputComparison = "No current version detected.";
            else if (tempCurrentVersion == "0.0.0.0" && tempLatestVersion == "0.0.0.0")
                outputComparison = "No both version detected.";

            VersionFeedback.SetFeedback(FeedBackType.Warning, outputComparison, 5000);
        }
        public string SelectedBoard
        {
            get { return selectedBoard; }
            set
            {
                selectedBoard = value;
                RaisePropertyChanged("SelectedBoard");
            }
        }

        private void LoadBoardInfos()
        {
            RaisePropertyChanged("BoardInfos");
        }

        /// <summary>
        /// The static feedback objects are created before CheckBoards and CheckFirmwareVersion
        /// because both write to them. Both checks run synchronously while the dialog is being
        /// built.
        /// </summary>
        public LoadFirmwareDialogViewModel(MainModel m, string title, string iconPath = "/SensorPal;component/SensorPal.ico") : base(title, iconPath)
        {
            isEnableClose = true;
            main = m;
            targetFirmwareModel = new LoadFirmwareModel();
            DeviceFeedback = new FeedbackViewModel();
            VersionFeedback = new FeedbackViewModel();
            CheckBoards();
            CheckFirmwareVersion();
            RefreshCommand = new BindingCommand(RefreshDevice, CanRefreshDevice);
            UpdateFirmwareCommand = new BindingCommand(UpdateFirmware, CanUpdateFirmware);
            CloseDialogCommand = new BindingCommand<IDialogWindow>(CloseDialog, CanCloseDialog);
        }

        public void RefreshDevice(object obj)
        {
            CheckBoards();
            CheckFirmwareVersion();
            LoadBoardInfos();
        }

        public bool CanRefreshDevice(object obj)
        {
            return true;
        }

        /// <summary>
        /// This method is async void, so an exception thrown before the try block reaches no
        /// caller. It needs a selected board and exactly one .hex file in the source folder; a
        /// missing folder counts as no .hex file. Close is disabled for the copy and re-enabled on
        /// both success and failure.
        /// </summary>
        public async void UpdateFirmware(object obj)
        {
            if (SelectedBoard == null)
                DeviceFeedback.SetFeedback(FeedBackType.Warning, "Please select the Board", 5000);
            else
            {
                firmwareSourcePath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), firmwareSourceFolder);
                hexFilesPath = Directory.Exists(firmwareSourcePath) ? Directory.GetFiles(firmwareSourcePath, "*.hex", SearchOption.TopDirectoryOnly) : new string[0];

                if (hexFilesPath.Count() > 1)
                    DeviceFeedback.SetFeedback(FeedBackType.Warning, "Multiple hex file existed!", 5000);
                else if (hexFilesPath.Count() == 0)
                    DeviceFeedback.SetFeedback(FeedBackType.Warning, "No hex file", 5000);
                else if (hexFilesPath.Count() == 1)
                {
                    try
                    {
                        // SelectedBoard is used as the destination directory, and the file keeps
                        // its name. For example a board "E:\" and a file "fw.hex" give
                        // "E:\fw.hex".
                        firmwareDestinationPath = SelectedBoard;
                        latestFileVersion = Path.GetFileName(hexFilesPath[0].ToString());

                        firmwareSourcePath = Path.Combine(firmwareSourcePath, latestFileVersion);
                        firmwareDestinationPath = Path.Combine(firmwareDestinationPath, latestFileVersion);

                        isEnableClose = false;
                        RaisePropertyChanged("IsEnableClose");

                        await Copier.CopyFiles
                            (
                                new Dictionary<string, string>
                                {
                                    { firmwareSourcePath, firmwareDestinationPath }, 
                                },
                                (prog) =>
                                {
                                    ProgressBarValue = (prog / 100);
                                }
                            );

                        // When the await resumes, this pause waits three seconds, without holding
                        // the thread, before the replug message is shown.
                        await Task.Delay(3000);
                        DeviceFeedback.SetFeedback(FeedBackType.Info, "Please unplug and plug the device", 5000);
                        isEnableClose = true;
                        RaisePropertyChanged("IsEnableClose");
                    }
                    catch (Exception ex)
                    {
                        // The exception details are not shown; the user gets only a generic
                        // message.
                        DeviceFeedback.SetFeedback(FeedBackType.Warning, "File error transfer!", 5000);
                        isEnableClose = true;
                        RaisePropertyChanged("IsEnableClose");
                    }
                }
                

            }
        }

        public bool CanUpdateFirmware(object obj)
        {
            return true;
        }

        /// <summary>
        /// Closing through this command always reports Cancel.
        /// </summary>
        private void CloseDialog(IDialogWindow window)
        {
            CloseDialogWithResult(window, DialogResults.Cancel);
        }

        public bool CanCloseDialog(object obj)
        {
            return true;
        }
    }
}
