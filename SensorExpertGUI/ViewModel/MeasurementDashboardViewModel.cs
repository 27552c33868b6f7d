/*
 * Coordinates the measurement dashboard over one shared MainModel, exposing bindable state and
 * BindingCommand objects that the view invokes. Starting a measurement goes from SaveCheckPoint to
 * MeasurementStatusChanged. That method locks the controls, runs the sequence on the model, and on
 * success stores a deep-copied sequence as a new checkpoint at the front of the list and plots it.
 * The end of a run, or an abort, arrives as PropertyChanged events from the device communication
 * handler. These unlock the controls by restoring tool enabled flags saved when they were locked.
 * Feedback from the device handler, the graph data converter and the graph plots is funnelled into
 * one static FeedbackViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using SensorExpertGUI.Properties;
using SensorExpertGUI.ViewModel.Checkpoint;
using SensorExpertGUI.ViewModel.Commands;
using SensorExpertGUI.ViewModel.Dialogs.Firmware;
using SensorExpertGUI.ViewModel.Dialogs.Service;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel;
using RegisterMapDetails = SensorExpertModel.RegisterMapDetails;
using Utilities;
using Utilities.DialogService;
using Utilities.Feedback;

namespace SensorExpertGUI.ViewModel
{
    /// <summary>
    /// This class acts as the view model for the measurement sequence dashboard
    /// </summary>
    public class MeasurementDashboardViewModel : PropertyChangeNotifierBase
    {
        /// <summary>
        /// The measurement sequence
        /// </summary>
        private MeasurementSequenceViewModel measurementSequence;

        /// <summary>
        /// The checkpoint whose current plots receive live register data and are redrawn when the
        /// graph type changes; in this class it is assigned only after a measurement starts
        /// successfully.
        /// </summary>
        private CheckpointViewModel currentCheckpointViewModel;
        private MainModel main;
        private IDialogService dialogService;
        private string helpContentPath;
        private string currentPort;
        /// <summary>
        /// Snapshot of each toolbelt tool's EnabledMeasurement, recorded in group-then-tool order
        /// by DisabledToolBelt and replayed by index in EnabledToolBelt, so the toolbelt must keep
        /// the same tools in the same order between the two calls.
        /// </summary>
        private List<bool> tempToolBeltMeasurementTechniqueEnabled = new List<bool>();
        /// <summary>
        /// Snapshot of each work area tool's EnabledMeasurement, recorded by DisabledWorkArea and
        /// replayed by index in EnabledWorkArea; the work area must hold the same tools in the same
        /// order between those calls.
        /// </summary>
        private List<bool> tempWorkAreaMeasurementTechniqueEnabled = new List<bool>();
        /// <summary>
        /// Result of the last ChangePort call made through CurrentPort or RefreshCOMPorts;
        /// CanSaveCheckPoint refuses to start a measurement while it is false.
        /// </summary>
        private bool isConnectedToTarget;
        private bool enableSubTool;
        private bool enabledMenu;
        private bool enabledComPort;
        private bool enabledClearGraph;
        /// <summary>
        /// Set once WindowLoaded has run; DisplayUpdateFirmware does nothing before that, so a
        /// failed port connection during construction opens no firmware dialog.
        /// </summary>
        private bool hasWindowLoaded;
        /// <summary>
        /// The single getting-started window this view model keeps; it is focused while open and
        /// replaced by a new one after it has closed.
        /// </summary>
        private WelcomeWindow welcomeWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementDashboardViewModel"/> class.
        /// </summary>
        /// <param name="m">The mains.</param>
        public MeasurementDashboardViewModel(MainModel m)
        {
            main = m;
            Isload = false;
            Issave = false;
            // Wraps the model's current sequence; LoadCheckPoint later replaces this wrapper when
            // a checkpoint's sequence becomes current.
            MeasurementSequence = new MeasurementSequenceViewModel(m.SequenceDetails);
            EnableSubTool = true;
            EnabledMenu = true;
            EnabledComPort = true;
            EnabledClearGraph = true;
            // The collection must exist before its CollectionChanged subscription below and before
            // CopyCheckpoints fills it.
            CheckpointViewModel = new ObservableCollection<CheckpointViewModel>();
            LatestGraphPlots = new GraphPlotsViewModel(m.LatestData);

            WindowLoadedCommand = new BindingCommand(new Action<object>(WindowLoaded));
            WindowClosingCommand = new BindingCommand(new Action<object>(WindowClosing));
            SaveCheckPointCommand = new BindingCommand(SaveCheckPoint, CanSaveCheckPoint);
            LoadCheckPointCommand = new BindingCommand(LoadCheckPoint, CanLoadCheckPoint);
            ExportCommand = new BindingCommand(ExportFile, CanExport);
            SetHelpCommand = new BindingCommand(SetHelp, CanSetHelp);
            ChangeGraphTypeCommand = new BindingCommand(ChangeGraphType, CanChangeGraphType);
            RefreshCOMPortsCommand = new BindingCommand(RefreshCOMPorts, CanRefreshCOMPorts);
            DeleteCheckPointCommand = new BindingCommand(DeleteCheckPoint, CanDeleteCheckPoint);
            ClearGraphCommand = new BindingCommand(ClearGraph, CanClearGraph);
            DisplayUpdateFirmwareCommand = new BindingCommand(DisplayUpdateFirmware);
            DisplaySoftwareUpdaterCommand = new BindingCommand(DisplaySoftwareUpdater);
            DisplayGettingStartedCommand = new BindingCommand(DisplayGettingStartedWindow);

            Feedback = new FeedbackViewModel();
            // Feedback is static, so constructing another dashboard replaces the feedback object
            // that every instance writes to.
            Feedback.SetFeedback(FeedBackType.Information, "Drag a tool from the toolbelt into the WORK AREA", 20000);

            MenuBarViewModel = new MenuStripViewModel();

            dialogService = new DialogService();

            // These subscriptions feed the dashboard. The device handler supplies measuring state,
            // feedback and register data. The sequence reports technique changes, and the
            // converter and graph plots supply feedback.
            this.main.DeviceCommunicationHandler.PropertyChanged += DeviceCommunication_PropertyChanged;
            this.main.SequenceDetails.PropertyChanged += MeasurementTechnique_PropertyChanged;
            this.main.GraphDataConverter.PropertyChanged += GraphDataConverter_PropertyChanged;
            this.LatestGraphPlots.PropertyChanged += GraphPlotsViewModel_PropertyChanged;
            // Subscribed before CopyCheckpoints runs, so each copied checkpoint also rebuilds
            // CheckpointViewModelGUI.
            this.CheckpointViewModel.CollectionChanged += CheckpointViewModelChanged;

            // With saved checkpoints present, the first one loads so the screen opens on it; index
            // 0 is also where new checkpoints are inserted.
            if (main.CheckPointModel.Count > 0)
            {
                CopyCheckpoints(main.CheckPointModel);

                CheckpointViewModel[0].Sequence.PopulateMeasurementTechniques();
                LoadCheckPoint(CheckpointViewModel[0]);
            }

            // Setting CurrentPort connects immediately. On failure it calls DisplayUpdateFirmware,
            // which shows nothing yet because hasWindowLoaded is still false.
            if (main.Configurations != null && main.Configurations.COMPort != string.Empty)
            {
                CurrentPort = main.Configurations.COMPort;
            }

            // Relative help page paths for the view; SetHelp puts one of them into HelpContentPath
            // when asked.
            GraphTypeHelp = @"HTMLFiles\GraphType.html";
            ComPortHelp = @"HTMLFiles\ComPort.html";
            RefreshComPortHelp = @"HTMLFiles\RefreshComPort.html";
            ClearGraphHelp = @"HTMLFiles\ClearGraph.html";
            ToggleMeasurementHelp = @"HTMLFiles\ToggleMeasurement.html";
            FullScreenGraphHelp = @"HTMLFiles\FullScreenGraph.html";
            ExportToCsvHelp = @"HTMLFiles\ExportToCsv.html";
        }

        #region Getters Setters

        public bool EnabledComPort
        {
            get { return enabledComPort; }
            set
            {
                enabledComPort = value;
                RaisePropertyChanged("EnabledComPort");
            }
        }

        public bool EnabledClearGraph
        {
            get { return enabledClearGraph; }
            set
            {
                enabledClearGraph = value;
                RaisePropertyChanged("EnabledClearGraph");
            }
        }

        public bool EnabledMenu
        {
            get { return enabledMenu; }
            set { enabledMenu = value;
                RaisePropertyChanged("EnabledMenu");
            }
        }

        public bool EnableSubTool
        {
            get { return enableSubTool; }
            set
            {
                enableSubTool = value;
                RaisePropertyChanged("EnableSubTool");
            }
        }

        /// <summary>
        /// Static and shared by all instances; every feedback message in this class goes through
        /// it, and CanSaveCheckPoint reads its type and message back.
        /// </summary>
        public static FeedbackViewModel Feedback { get; set; }
        /// <summary>
        /// Isload is true only while LoadCheckPoint runs, and Issave only while the start branch of
        /// MeasurementStatusChanged runs.
        /// </summary>
        public bool Isload { get; set; }
        public bool Issave { get; set; }

        /// <summary>
        /// Gets or sets the checkpoint view model.
        /// </summary>
        /// <value>
        /// The checkpoint view model.
        /// </value>
        private ObservableCollection<CheckpointViewModel> m_CheckpointViewModel { get; set; }
        /// <summary>
        /// Assigning this property raises no change notification; the view follows
        /// CheckpointViewModelGUI, which is rebuilt from this collection on every change.
        /// </summary>
        public ObservableCollection<CheckpointViewModel> CheckpointViewModel
        {
            get { return m_CheckpointViewModel; }
            set { m_CheckpointViewModel = value; }
        }

        private ObservableCollection<CheckpointViewModel> m_CheckpointViewModelGUI { get; set; }
        public ObservableCollection<CheckpointViewModel> CheckpointViewModelGUI
        {
            get
            {
                // While there are no checkpoints, a fresh one-element list holding null is
                // returned, so a bound list shows a single empty entry instead of nothing.
                // Otherwise the copy rebuilt by CheckpointViewModelChanged is returned.
                if (CheckpointViewModel.Count <= 0)
                {
                    m_CheckpointViewModelGUI = new ObservableCollection<CheckpointViewModel>();
                    m_CheckpointViewModelGUI.Add(null);
                    return m_CheckpointViewModelGUI;
                }
                else
                {
                    return m_CheckpointViewModelGUI;
                }
            }
            set {
                m_CheckpointViewModelGUI = value;
                RaisePropertyChanged("CheckpointViewModelGUI");
            }
        }

        /// <summary>
        /// Gets or sets the latest graph plots.
        /// </summary>
        /// <value>
        /// The latest graph plots.
        /// </value>
        public GraphPlotsViewModel LatestGraphPlots { get; set; }

        public CheckpointViewModel CurrentCheckpointViewModel
        {
            get
            {
                return currentCheckpointViewModel;
            }
            set
            {
                currentCheckpointViewModel = value;
                RaisePropertyChanged("CurrentCheckpointViewModel");
            }
        }

        public MenuStripViewModel MenuBarViewModel { get; set; }

        public BindingCommand WindowLoadedCommand { get; set; }

        public BindingCommand WindowClosingCommand { get; set; }

        public BindingCommand SaveCheckPointCommand { get; set; }

        public BindingCommand LoadCheckPointCommand { get; set; }

        public BindingCommand ExportCommand { get; set; }

        public BindingCommand SetHelpCommand { get; set; }

        public BindingCommand ChangeGraphTypeCommand { get; set; }

        public BindingCommand RefreshCOMPortsCommand { get; set; }

        public BindingCommand DeleteCheckPointCommand { get; set; }

        public BindingCommand ClearGraphCommand { get; set; }

        public BindingCommand DisplayUpdateFirmwareCommand { get; set; }
        public BindingCommand DisplaySoftwareUpdaterCommand { get; set; }
        public BindingCommand DisplayGettingStartedCommand { get; set; }

        /// <summary>
        /// Gets or sets the measurement sequence.
        /// </summary>
        /// <value>
        /// The measurement sequence.
        /// </value>
        public MeasurementSequenceViewModel MeasurementSequence {
            get { return measurementSequence; }
            set { measurementSequence = value;
                RaisePropertyChanged("MeasurementSequence");
            }
        }

        public string HelpContentPath {
            get { return helpContentPath; }
            set
            {
                helpContentPath = value;
                RaisePropertyChanged("HelpContentPath");
            }
        }

        public string GraphTypeHelp { get; set; }

        public string ComPortHelp { get; set; }

        public string RefreshComPortHelp { get; set; }

        public string ClearGraphHelp { get; set; }

        public string ToggleMeasurementHelp { get; set; }

        public string ExportToCsvHelp { get; set; }

        public string FullScreenGraphHelp { get; set; }

        /// <summary>
        /// Every assignment, even of the same name, asks the device handler to switch ports, stores
        /// the result in isConnectedToTarget and reports it; a failure also offers the firmware
        /// dialog. No PropertyChanged is raised here, so RefreshCOMPorts raises it itself.
        /// </summary>
        public string CurrentPort
        {
            get { return this.currentPort; }
            set
            {
                this.currentPort = value;
                isConnectedToTarget = main.DeviceCommunicationHandler.ChangePort(value);

                if (isConnectedToTarget == true)
                {
                    Feedback.SetFeedback(FeedBackType.Information, "Connection to target on \"" + value + "\" established.", 5000);
                }
                else
                {
                    Feedback.SetFeedback(FeedBackType.Error, "Connection to target on \"" + value + "\" was NOT established. Please connect the board or update firmware.", 5000);
                    DisplayUpdateFirmware(null);
                }
            }
        }

        /// <summary>
        /// Read from the handler on every get; RefreshCOMPorts raises PortNames after rescanning so
        /// the list rebinds.
        /// </summary>
        public List<string> PortNames { get { return main.DeviceCommunicationHandler.PortsAvailable; } }

        /// <summary>
        /// Live value of the handler's IsMeasuring; DeviceCommunication_PropertyChanged re-raises
        /// this name whenever the handler reports a change.
        /// </summary>
        public bool IsMeasurementInProgress {
            get
            {
                return main.DeviceCommunicationHandler.IsMeasuring;
            }
        }

        /// <summary>
        /// Cleared before each start or abort, and set true once SequenceNewTry returns a
        /// non-negative key. The IsMeasuring handler uses it to tell a finished run from an aborted
        /// or failed one.
        /// </summary>
        public bool IsMeasurementSuccess { get; set; }

        /// <summary>
        /// Message shown beside the start control, rewritten by CanSaveCheckPoint each time the
        /// command's availability is queried.
        /// </summary>
        public string DeviceCommunicationNotifications { get; set; }

        #endregion

        /// <summary>
        /// Gets the register sequence from flash memory viewer.
        /// </summary>
        /// <param name="registerSequence">The register sequence.</param>
        /// <returns></returns>
        public string GetFileContentForSequenceViewer(long[][] registerSequence)
        {
            bool isRegisterFound = false;
            string regiserContent = string.Empty;

            // Each entry becomes one line. Element 2 is printed as the address and element 1 as
            // the value, both as eight hex digits, followed by the register name. Each row
            // therefore needs at least three elements.
            for (int index = 0; index < registerSequence.GetLength(0); index++)
            {
                isRegisterFound = false;

                string addressData = registerSequence[index][2].ToString("X8");

                // The last three hex digits are kept because register map addresses are compared
                // as three-digit hex text; for example 0x00002104 gives "104", which matches a
                // register whose Address is 0x104.
                string address = addressData.Substring(5);

                regiserContent += "\r\n 0x" + addressData + "\t0x" + registerSequence[index][1].ToString("X8") + "\t//";

                foreach (KeyValuePair<string, RegisterMapDetails.RegisterMap> mapDetails in this.main.RegisterDetails)
                {
                    // Every matching map entry appends its name, so several registers sharing
                    // those three digits all appear on the line; no match appends a fixed
                    // not-found text instead.
                    if (mapDetails.Value.Address.ToString("X3") == address)
                    {
                        isRegisterFound = true;
                        regiserContent += mapDetails.Value.Name;
                    }
                }

                if (!isRegisterFound)
                {
                    regiserContent += "Register not found";
                }
            }

            return regiserContent;
        }

        /// <summary>
        /// Gets the register sequence from file.
        /// </summary>
        /// <param name="registerSequence">The register sequence.</param>
        /// <returns></returns>
        public string GetFileContent(long[][] registerSequence)
        {
            bool isRegisterFound = false;
            string regiserContent = string.Empty;
            // Builds the body of a C array initializer. Each entry writes element 1 as an
            // eight-digit hex constant and the separator, then opens a block comment. The address
            // match uses the last three hex digits of element 2, as in
            // GetFileContentForSequenceViewer.
            for (int index = 0; index < registerSequence.GetLength(0); index++)
            {
                isRegisterFound = false;
                string address = registerSequence[index][2].ToString("X8").Substring(5);
                regiserContent += "\r\n 0x" + registerSequence[index][1].ToString("X8") + " ,   /*";
                foreach (KeyValuePair<string, RegisterMapDetails.RegisterMap> mapDetails in this.main.RegisterDetails)
                {
                    if (mapDetails.Value.Address.ToString("X3") == address)
                    {
                        isRegisterFound = true;
                        regiserContent += mapDetails.Value.Name + "   :   ";
                        // The comment lists every field of the matched register with its current
                        // control value, so the export reflects the settings on screen at the
                        // moment of export.
                        foreach (RegisterMapDetails.Field field in mapDetails.Value.Fields)
                        {
                            regiserContent += "  " + field.FieldName + "  =  " + field.FieldControl.ControlValue;
                        }
                        regiserContent += " */";
                    }
                }

                // Without a match the block comment is still closed, so the line remains a
                // complete C comment with no register name.
                if (!isRegisterFound)
                {
                    regiserContent += " */";
                }
            }

            return regiserContent;
        }

        private void WindowLoaded(object obj)
        {
            // Runs once the main window has loaded. The updater and the getting-started window
            // open only from here. hasWindowLoaded is set last, and from then on port failures may
            // open the firmware dialog.
            if (Settings.Default.AutomaticallyCheckForUpdates)
            {
                DisplaySoftwareUpdater(null);
            }

            if (!Settings.Default.NeverShowGettingStarted)
            {
                DisplayGettingStartedWindow(null);
            }            

            hasWindowLoaded = true;
        }

        private void WindowClosing(object obj)
        {
            // Closes the getting-started window when the main window closes, if one was ever
            // created.
            this.CloseGettingStartedWindow();
        }

        private void DisplayUpdateFirmware(object obj)
        {
            if (hasWindowLoaded == true) // do not display this window if the main window has not loaded
            {
                // The dialog receives the shared model and is opened through the dialog service;
                // its returned result is not used here.
                LoadFirmwareDialogViewModel dialog = new LoadFirmwareDialogViewModel(this.main, "Update the Firmware on your Board", "/SensorPal;component/SensorPal.ico");

                dialogService.OpenDialog<DialogResults>(dialog);
            }
        }

        /// <summary>
        /// This may be displayed with obj param as null
        /// </summary>
        /// <param name="obj"></param>
        public void DisplayGettingStartedWindow(object obj)
        {
            try
            {
                // A closed WPF window cannot be shown again, so a new one is created when the old
                // one reports isClosed; an open one is only brought to the front.
                if (welcomeWindow == null || welcomeWindow.isClosed)
                {
                    welcomeWindow = new WelcomeWindow();
                    welcomeWindow.Show();
                }
                else
                {
                    welcomeWindow.Focus();
                }
            }
            catch (Exception)
            {
                // Failures are only written to the console; callers are not told.
                Console.WriteLine("An error occured while opening the Getting Started window.");
            }
        }

        public void CloseGettingStartedWindow()
        {
            try
            {
                if (welcomeWindow != null)
                {
                    welcomeWindow.Close();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("An error occured while closing the Getting Started window.");
            }
        }

        private void DisplaySoftwareUpdater(object obj)
        {
            try
            {
                bool displayError = false;
                // The full path is the application base directory, then the configured relative
                // folder, then the executable name; for example base C:\App\, folder Updater and
                // file Upd.exe give C:\App\Updater\Upd.exe.
                string processName = Settings.Default.SoftwareUpdaterFileName;
                string fileName = $"{AppDomain.CurrentDomain.BaseDirectory}" +
                                  $"{Settings.Default.SoftwareUpdaterRelativePath}\\" +
                                  $"{processName}";

                // If the software update window is already open then don't open it again
                foreach (var p in Process.GetProcessesByName($"{Settings.Default.SoftwareUpdaterFileName.Replace(".exe", String.Empty)}"))
                using (p)
                {
                    // Only a running process whose executable path starts with that exact path
                    // counts as already open, so a same-named program elsewhere does not prevent a
                    // new start. Reading MainModule can throw for some processes, which ends the
                    // method in the catch below without starting anything.
                    if (p.MainModule.FileName.StartsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        displayError = true;
                    }
                }

                if (!displayError)
                {
                    using (var process = new Process())
                    {
                        process.StartInfo.FileName = fileName;
                        // The file is launched through the Windows shell; disposing this Process
                        // object only releases the handle, and the started updater keeps running.
                        process.StartInfo.UseShellExecute = true;
                        process.Start();
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("An error occured while opening the Software Update window.");
            }
        }

        private bool CanDisplayUpdateFirmware(object obj)
        {
            return true;
        }

        public void SaveCheckPoint(object obj)
        {
            // Repeats the port check from CanSaveCheckPoint, so a direct call without a port only
            // reports an error. The parameter, the sequence view model, is passed on unchanged to
            // MeasurementStatusChanged, which starts or aborts depending on
            // IsMeasurementInProgress.
            if (this.CurrentPort == null)
            {
                Feedback.SetFeedback(FeedBackType.Error, "Please select a COM port before starting Measurement", 5000);
                return;
            }

            MeasurementStatusChanged(obj);
        }

        public bool CanSaveCheckPoint(object obj)
        {
            // Besides answering whether a measurement may start, each call writes the reason into
            // DeviceCommunicationNotifications and raises it. It checks, in order, for no port, no
            // connection, and a sequence in error state; that last case shows the shared feedback
            // message.
            if (this.CurrentPort == null)
            {
                DeviceCommunicationNotifications = "Please select a COM port before starting Measurement";
                RaisePropertyChanged("DeviceCommunicationNotifications");
                return false;
            }
            else if (!isConnectedToTarget)
            {
                DeviceCommunicationNotifications = "Not connected to the target.";
                RaisePropertyChanged("DeviceCommunicationNotifications");
                return false;
            }
            else if (MeasurementSequence.SequenceStatus == FeedBackType.Error)
            {
                DeviceCommunicationNotifications = Feedback.FeedbackMessage;
                RaisePropertyChanged("DeviceCommunicationNotifications");
                return false;
            }
            else
            {
                // When starting is allowed, a pending error in the shared feedback is still shown
                // but does not block the start; otherwise the message is cleared to null.
                if (Feedback.FeedbackType == FeedBackType.Error)
                {
                    DeviceCommunicationNotifications = Feedback.FeedbackMessage;
                }
                else
                {
                    DeviceCommunicationNotifications = null;
                }

                RaisePropertyChanged("DeviceCommunicationNotifications");
                return true;
            }
        }

        public void LoadCheckPoint(object obj)
        {
            // obj must be a CheckpointViewModel. The model's current sequence is rebuilt from the
            // checkpoint's sequence. The subscription is then made on whatever SequenceDetails
            // holds after the rebuild, so technique changes keep updating the graph list, and the
            // new wrapper is bound to the view.
            Isload = true;
            CheckpointViewModel cv = obj as CheckpointViewModel;
            main.CreateNewSequenceFromCheckPoint(cv.Sequence);
            this.main.SequenceDetails.PropertyChanged += MeasurementTechnique_PropertyChanged;
            MeasurementSequence = new MeasurementSequenceViewModel(main.SequenceDetails);

            LatestGraphPlots.ReAddGraph(cv.CheckPointName, cv.XPlots, cv.YPlots);

            Feedback.SetFeedback(FeedBackType.Information, "Checkpoint '" + cv.CheckPointName + "' loaded successfully", 5000);
            Isload = false;
        }

        public bool CanLoadCheckPoint(object obj)
        {
            // Loading and deleting checkpoints are both offered only while no measurement is
            // running.
            return (!IsMeasurementInProgress);
        }

        public void ExportFile(object obj)
        {
            // The parameter is a MeasurementSequenceViewModel, which asks the user for a file
            // name, or a KeyValuePair<object, bool>. For the pair, the key is the sequence and the
            // value says whether to ask. With false the file goes to test.c relative to the
            // working directory. Any other type fails the unboxing cast.
            bool isUserEntryRequired = true;
            MeasurementSequenceViewModel sequence = obj as MeasurementSequenceViewModel;
            if (sequence == null)
            {
                var sequenceAndPrompt = (KeyValuePair<object, bool>)obj;

                sequence = sequenceAndPrompt.Key as MeasurementSequenceViewModel;
                isUserEntryRequired = sequenceAndPrompt.Value;
            }

            var registerSequence = main.GetRegisterSequence(sequence.Sequence);

            // The header timestamp uses DateTime's default ToString, so its format follows the
            // current culture.
            DateTime dateTime = DateTime.Now;
            // The register lines from GetFileContent are placed inside the array initializer that
            // follows the fixed header text.
            string content = @"/******************************************************************/
/**                 RALDAREN Measurement Studio Version 0.100.0                    **/
/**       " + dateTime + @"        **/
/******************************************************************/
/** 
 ** COPYRIGHT (C) DORTATOR INC All Rights Reserved 
 **
 **     This file was generated automatically based upon the input to RALDAREN Measurement Studio 
 **      It may be preferable to change RALDAREN Measurement Studio input rather than editting this file directly 
 ** THE SOFTWARE IS PROVIDED AS IS, WITHOUT WARRANTY OF ANY KIND  
 ** EXPRESS OR IMPLIED WARRANTIES INCLUDING , BUT NOT LIMITED TO INFRINGEMENT. 
 ** IN NO EVENT SHALL THE DORTATOR , INC OR THE CONTRIBUTORS BE LIABLE FOR ANY 
 ** DIRECT, INDIRECT , INCIDENTAL , SPECIAl , EXEMPLARY , PUNITIVE OR CONSEQUENTIAL DAMAGES 
 ** OTHER LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, 
 ** OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE. **/
 
#include <stdint.h>

const uint32_t seq_afe_unnamed[] = { 
 /* 
 * 2 Wire - Impedance Measurement 
 */ 
 " + GetFileContent(registerSequence) + @"
 };";


            string filename = "test.c";           

            if (isUserEntryRequired)
            {
                filename = SaveAsDialogProvider.GetSaveDialogPopup("test.c", "C file (*.c)|*.c");
            }
            // An empty file name from the save dialog means nothing is written; File.WriteAllText
            // overwrites an existing file of the same name.
            if (filename != String.Empty)
            {
                File.WriteAllText(filename, content);
            }
            content = string.Empty;
        }

        public bool CanExport(object obj)
        {
            return true; 
        }

        public void CopyCheckpoints(List<CheckpointModel> checkpointList)
        {
            // Wraps each model checkpoint in list order and appends it; each Add raises
            // CollectionChanged, so CheckpointViewModelGUI is rebuilt once per item.
            foreach(CheckpointModel cp in checkpointList)
            {
                CheckpointViewModel.Add(new CheckpointViewModel(cp));
            }
        }

        private void SetHelp(object obj)
        {
            // A null parameter falls back to the sequence's default help page; a non-string
            // parameter sets HelpContentPath to null through the as cast.
            if (obj != null)
            {
                HelpContentPath = obj as string;
            }
            else
            {
                HelpContentPath = measurementSequence.DefaultHelpPath;
            }
        }

        private bool CanSetHelp(object arg)
        {
            return true;
        }

        private bool CanChangeGraphType(object arg)
        {
            // When CurrentGraphType is -1 the command is disabled; any other value is used
            // directly as an index into GraphTypeList and GraphTypeHelpPaths.
            if (LatestGraphPlots.CurrentGraphType != -1)
                return true;
            else
                return false;
        }

        private void ChangeGraphType(object obj)
        {
            // The model is switched to the selected graph type first, and the redraw and refresh
            // calls below run after it.
            this.main.SetGraphDataByType(LatestGraphPlots.GraphTypeList[LatestGraphPlots.CurrentGraphType]);
            // The current checkpoint is redrawn only if a graph is already showing and a
            // checkpoint has been made current.
            if (LatestGraphPlots.GraphPlots.Count > 0 && CurrentCheckpointViewModel != null)
                LatestGraphPlots.SetNewGraph(CurrentCheckpointViewModel.CheckPointName, CurrentCheckpointViewModel.XPlots, CurrentCheckpointViewModel.YPlots);
            // The help path list is indexed by the same graph type index. Any exception here, such
            // as an index beyond a shorter list, is ignored so the axis and value refreshes below
            // still run.
            try
            {
                if (LatestGraphPlots.GraphTypeHelpPaths != null)
                    this.SetHelp(LatestGraphPlots.GraphTypeHelpPaths[LatestGraphPlots.CurrentGraphType]);
            }
            catch (Exception)
            {
            }
            LatestGraphPlots.RefreshAxes();
            LatestGraphPlots.RefreshCalculatedValues();
            LatestGraphPlots.GraphFieldsViewModel.RefreshGraphFieldData();
        }

        private bool CanRefreshCOMPorts(object arg)
        {
            return true;
        }

        /// <summary>
        /// Refreshes the comports.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void RefreshCOMPorts(object obj)
        {
            // Rescans ports, then reconnects to the handler's current port if it has one, and
            // isConnectedToTarget takes the result. On success the backing field is written
            // directly, bypassing CurrentPort's setter and its second ChangePort call, while the
            // view is still notified.
            bool isCOMPortRefreshed = false;

            // Refresh the COMPorts available
            this.main.DeviceCommunicationHandler.RefreshConnectedPorts();
            // If a COMPort has been connected, try to connect to it 
            if (this.main.DeviceCommunicationHandler.GetCurrentPortName() != null)
            {
                isCOMPortRefreshed = this.main.DeviceCommunicationHandler.ChangePort(this.main.DeviceCommunicationHandler.GetCurrentPortName());
            }

                isConnectedToTarget = isCOMPortRefreshed;

            if (isCOMPortRefreshed == true)
            {
                currentPort = this.main.DeviceCommunicationHandler.GetCurrentPortName();
                RaisePropertyChanged("CurrentPort");
            }
            else
            {
                // Both messages name CurrentPort, which still holds the previously selected port
                // because nothing was changed on failure.
                Feedback.SetFeedback(FeedBackType.Error, "Unable to open " + CurrentPort, 5000);
                Feedback.SetFeedback(FeedBackType.Error, "Connection to target on \"" + CurrentPort + "\" was NOT established. Please connect the board or update firmware.", 5000);
                DisplayUpdateFirmware(null);
            }

                // Raised on both paths so the port list rebinds after the rescan.
                RaisePropertyChanged("PortNames");
        }

        private bool CanDeleteCheckPoint(object arg)
        {
            return !IsMeasurementInProgress;
        }

        private void DeleteCheckPoint(object obj)
        {
            // Removes the checkpoint from the model list, then from the bound collection, which
            // rebuilds CheckpointViewModelGUI, and finally through the model by name. The first
            // removal needs GetCheckPoint to return an object equal to the stored one.
            if (obj != null)
            {
                CheckpointViewModel cp = obj as CheckpointViewModel;
                this.main.CheckPointModel.Remove(cp.GetCheckPoint());
                this.CheckpointViewModel.Remove(cp);
                this.main.DeleteCheckpoint(cp.CheckPointName);
                cp = null;
            }
        }

        private void ClearGraph(object obj)
        {
            // Clears the plotted series and resets every entry of the model's GraphFieldValues
            // array in place to its default value, then refreshes the graph field display to show
            // the reset values.
            LatestGraphPlots.GraphPlots.Clear();
            Array.Clear(this.main.LatestData.GraphFieldValues, 0, this.main.LatestData.GraphFieldValues.Length);
            LatestGraphPlots.GraphFieldsViewModel.RefreshGraphFieldData();
        }
        private bool CanClearGraph(object arg)
        {
            return true;
        }

        private void EnabledAllControl()
        {
            // Undoes DisableAllControl. The toolbelt and work area are restored from the snapshots
            // taken there, so this must follow a DisableAllControl call made with the same tools
            // in place.
            EnabledMenuItem();
            EnabledToolBelt();
            EnabledWorkArea();
            EnabledSubtool();
            EnabledComboBoxPort();
            EnabledClearGraphButton();
            EnabledExportExcelButton();
            LatestGraphPlots.IsMeasuring = false;
        }

        private void EnabledMenuItem()
        {
            EnabledMenu = true;
        }

        private void EnabledToolBelt()
        {
            int counter = 0;
            foreach (var toolGroup in MeasurementSequence.ToolGroups)
            {
                foreach (var tool in toolGroup.Tools)
                {
                    // counter walks the flat snapshot in the same group-then-tool order in which
                    // DisabledToolBelt recorded it; for two groups of 3 and 2 tools, indexes 0 to
                    // 2 go to the first group and 3 to 4 to the second.
                    tool.EnabledMeasurement = tempToolBeltMeasurementTechniqueEnabled[counter++];
                }
            }
        }

        private void EnabledWorkArea()
        {
            int counter = 0;
            foreach (var tool in MeasurementSequence.CurrentSequenceTools)
            {
                tool.EnabledMeasurement = tempWorkAreaMeasurementTechniqueEnabled[counter++];
            }
        }

        private void EnabledSubtool()
        {
            EnableSubTool = true;
        }

        private void EnabledComboBoxPort()
        {
            EnabledComPort = true;
        }

        private void EnabledClearGraphButton()
        {
            EnabledClearGraph = true;
        }

        private void EnabledExportExcelButton()
        {
            LatestGraphPlots.EnabledExportToExcel = true;
        }

        private void DisableAllControl()
        {
            // Locks everything the user could change during a measurement and marks the graph as
            // measuring. The tools' current enabled flags are saved first, so tools that were
            // already disabled stay disabled after EnabledAllControl.
            DisabledMenuItem();
            DisabledToolBelt();
            DisabledWorkArea();
            DisabledSubtool();
            DisabledComboBoxPort();
            DisabledClearGraphButton();
            DisabledExportExcelButton();
            LatestGraphPlots.IsMeasuring = true;
        }

        private void DisabledMenuItem()
        {
            EnabledMenu = false;
        }

        private void DisabledToolBelt()
        {
            // Cleared so the snapshot holds only the present state; a second disable without an
            // enable in between would record the already-false flags.
            tempToolBeltMeasurementTechniqueEnabled.Clear();
            foreach (var toolGroup in MeasurementSequence.ToolGroups)
            {
                foreach (var tool in toolGroup.Tools)
                {
                    tempToolBeltMeasurementTechniqueEnabled.Add(tool.EnabledMeasurement);
                    tool.EnabledMeasurement = false;
                }
            }
        }

        private void DisabledWorkArea()
        {
            tempWorkAreaMeasurementTechniqueEnabled.Clear();
            foreach (var tool in MeasurementSequence.CurrentSequenceTools)
            {
                tempWorkAreaMeasurementTechniqueEnabled.Add(tool.EnabledMeasurement);
                tool.EnabledMeasurement = false;
            }
        }

        private void DisabledSubtool()
        {
            EnableSubTool = false;
        }

        private void DisabledComboBoxPort()
        {
            EnabledComPort = false;
        }

        private void DisabledClearGraphButton()
        {
            EnabledClearGraph = false;
        }

        private void DisabledExportExcelButton()
        {
            LatestGraphPlots.EnabledExportToExcel = false;
        }

        private void CheckpointViewModelChanged(object obj, NotifyCollectionChangedEventArgs args)
        {
            // Every change to the checkpoint collection replaces CheckpointViewModelGUI with a new
            // copy and raises its notification so the view rebinds. Once the collection is empty,
            // the getter returns the null placeholder list instead.
            CheckpointViewModelGUI = new ObservableCollection<CheckpointViewModel>(CheckpointViewModel);
        }

        private void MeasurementStatusChanged(object obj)
        {
            // This code runs after the Save button is clicked
            if (IsMeasurementInProgress == true)
            {
                // While measuring, the same command aborts. IsMeasurementSuccess is cleared first
                // so the IsMeasuring handler does not announce completion. Controls unlock here
                // only if the handler reports it has stopped.
                IsMeasurementSuccess = false;
                this.main.AbortMeasurementInProgress();
                if (!main.DeviceCommunicationHandler.IsMeasuring)
                {
                    EnabledAllControl();
                    Feedback.SetFeedback(FeedBackType.Information, "Measurement Aborted.", 5000);
                }
                else
                    Feedback.SetFeedback(FeedBackType.Warning, "Measurement cannot be aborted at this time.", 5000);
            }
            else
            {
                Issave = true;
                IsMeasurementSuccess = false;
                bool isMeasurementSuccess = false;

                // Controls are locked before the sequence starts, so nothing can be edited while
                // SequenceNewTry runs.
                DisableAllControl();
                MeasurementSequenceViewModel sequence = obj as MeasurementSequenceViewModel;
                // A negative key means failure; 0 means success with an information message and a
                // positive key success with a warning, the text coming from the value. For example
                // key 2 shows its value as a warning and still creates a checkpoint.
                KeyValuePair<int, string> result = this.main.SequenceNewTry(sequence.Sequence);

                if (result.Key >= 0)
                {
                    isMeasurementSuccess = true;
                }
                
                IsMeasurementSuccess = isMeasurementSuccess;

                if (isMeasurementSuccess)
                {
                    if (result.Key == 0)
                        Feedback.SetFeedback(FeedBackType.Information, result.Value, 5000);
                    else
                        Feedback.SetFeedback(FeedBackType.Warning, result.Value, 5000);
                    MeasurementSequenceViewModel deepCopySequence = new MeasurementSequenceViewModel(MeasurementSequence, true); // make copy of the sequence and it's warnings                
                    // The checkpoint is built from that copy, inserted at index 0 and made
                    // current, so incoming register data is plotted into its current plots.
                    CheckpointViewModel cv = new CheckpointViewModel(this.main.CreateNewCheckpoint(deepCopySequence.Sequence));
                    
                    CheckpointViewModel.Insert(0, cv);

                    CurrentCheckpointViewModel = CheckpointViewModel[0];

                    LatestGraphPlots.SetNewGraph(cv.CheckPointName, cv.CurrentXPlots, cv.CurrentYPlots);
                    LatestGraphPlots.RefreshGraphTitle(cv.CheckPointName);
                }
                else
                {
                    // The model is told to abort before the controls unlock, and the result's text
                    // is shown with a failure suffix.
                    this.main.AbortMeasurementInProgress();
                    EnabledAllControl();
                    Feedback.SetFeedback(FeedBackType.Error, result.Value + ". Measurement Failed.", 5000);
                }

                Issave = false;
            }
        }

        private void DeviceCommunication_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to handler changes by property name. When IsMeasuring turns false after a
            // successful start, the completion message is set through
            // Application.Current.Dispatcher.Invoke. That runs it on the UI thread and waits for
            // it, while EnabledAllControl runs afterwards on the calling thread.
            switch (e.PropertyName)
            {
                case "IsMeasuring":
                    {
                        RaisePropertyChanged("IsMeasurementInProgress");

                        if (!IsMeasurementInProgress && IsMeasurementSuccess)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                            Feedback.SetFeedback(FeedBackType.Information,"Measurement Completed successfully", 5000);
                            
                            });

                            EnabledAllControl();
                        }
                        break;
                    }
                case "FeedbackOfActions":
                    {
                        SetFeedbackOfActions(this.main.DeviceCommunicationHandler.FeedbackOfActions);
                        break;
                    }
                case "CurrentRegisterData":
                    {
                        // Live data is drawn into the current checkpoint's current plots, so
                        // CurrentCheckpointViewModel must already be set, as it is after a
                        // successful start.
                        LatestGraphPlots.RefreshGraphData(CurrentCheckpointViewModel.CurrentXPlots, CurrentCheckpointViewModel.CurrentYPlots);
                        break;
                    }
            }
        }

        private void MeasurementTechnique_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the current measurement technique rebuilds the graph type list;
            // other property names are ignored.
            if (e.PropertyName == "CurrentMeasurementTechnique")
            {
                LatestGraphPlots.UpdateGraphList();
            }
        }

        private void GraphDataConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Converter feedback is shown the same way as the device handler's, through
            // SetFeedbackOfActions.
            switch (e.PropertyName)
            {
                case "FeedbackOfActions":
                    {
                        SetFeedbackOfActions(this.main.GraphDataConverter.FeedbackOfActions);
                        break;
                    }
            }
        }

        private void GraphPlotsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Feedback raised by the graph plots is routed to the shared feedback like the other
            // sources.
            switch (e.PropertyName)
            {
                case "FeedbackOfActions":
                    {
                        SetFeedbackOfActions(this.LatestGraphPlots.FeedbackOfActions);
                        break;
                    }
            }
        }

        private void SetFeedbackOfActions(Feedback feedback)
        {
            // Copies type and message into the shared static Feedback, always with the 5000
            // duration value used for short messages in this class.
            Feedback.SetFeedback(feedback.FeedbackType, feedback.FeedbackMessage, 5000);
        }
    }

}
