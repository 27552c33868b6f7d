using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication;
using SensorExpertModel.Tools;
using SequenceGenerator;
using SequenceSpec;
using SequenceSpec.MeasurementResponse;
using TargetInterface;
using Technique.Common;
using Utilities;
using Utilities.Feedback;
using Utilities.JSONParser;

namespace SensorExpertModel
{
    /// <summary>
    /// Joins the board communication (UARTWrapper), the firmware API and the register converter for the model
    /// </summary>
    public class CommunicationHandler : PropertyChangeNotifierBase
    {
        private readonly UARTWrapper uart;
        private readonly FirmwareAPI firmwareAPI;
        private readonly SequenceToRegisterValuesConverter registerConverter;
        private readonly JSONParserEngine jsonParser = new JSONParserEngine();
        private readonly object pollLock = new object();
        private bool isMeasuring;
        private bool isPolling;
        private int pollPeriod;
        private int pollRun;
        private List<long> pendingHalfWords;
        private bool isFirstBlock;
        private Feedback feedbackOfActions;
        private List<long> currentRegisterData;

        /// <summary>
        /// New CommunicationHandler object; lists the ports and removable drives
        /// </summary>
        /// <param name="main">the model</param>
        public CommunicationHandler(MainModel main)
        {
            this.uart = new UARTWrapper();
            this.firmwareAPI = new FirmwareAPI();
            this.registerConverter = new SequenceToRegisterValuesConverter();
            this.uart.PropertyChanged += (sender, e) => this.ForwardFeedback(e.PropertyName, this.uart.FeedbackOfActions);
            this.firmwareAPI.PropertyChanged += (sender, e) => this.ForwardFeedback(e.PropertyName, this.firmwareAPI.FeedbackOfActions);
            this.RefreshConnectedPorts();
            this.RefreshConnectedDevices();
        }

        #region Properties

        /// <summary>
        /// Gets the serial ports of the machine
        /// </summary>
        public List<string> PortsAvailable { get; private set; }

        /// <summary>
        /// Gets the removable drives
        /// </summary>
        public IEnumerable<DriveInfo> RemovableDeviceAvailable { get; private set; }

        /// <summary>
        /// Gets or sets whether a measurement runs
        /// </summary>
        public bool IsMeasuring
        {
            get { return this.isMeasuring; }
            set
            {
                this.isMeasuring = value;
                this.RaisePropertyChanged("IsMeasuring");
            }
        }

        /// <summary>
        /// Gets or sets the feedback of the actions
        /// </summary>
        public Feedback FeedbackOfActions
        {
            get { return this.feedbackOfActions; }
            set
            {
                this.feedbackOfActions = value;
                this.RaisePropertyChanged("FeedbackOfActions");
            }
        }

        /// <summary>
        /// Gets or sets the message of the last measurement start
        /// </summary>
        public string FeedbackMessage { get; set; }

        /// <summary>
        /// Gets or sets the newest batch of 32-bit result words
        /// </summary>
        public List<long> CurrentRegisterData
        {
            get { return this.currentRegisterData; }
            set
            {
                this.currentRegisterData = value;
                this.RaisePropertyChanged("CurrentRegisterData");
            }
        }

        /// <summary>
        /// Gets the sequence of the last measurement start, null before
        /// </summary>
        public SequenceSpec.SequenceSpec CurrentSequenceSpec { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Re-reads the serial ports
        /// </summary>
        public void RefreshConnectedPorts()
        {
            this.PortsAvailable = this.uart.GetSerialPortNames().ToList();
        }

        /// <summary>
        /// Re-reads the removable drives
        /// </summary>
        public void RefreshConnectedDevices()
        {
            this.RemovableDeviceAvailable = this.uart.GetRemovableDrives();
        }

        /// <summary>
        /// Connects to the board on another port
        /// </summary>
        /// <param name="portName">port name</param>
        /// <returns>true if the board answered</returns>
        public bool ChangePort(string portName)
        {
            try
            {
                this.uart.CloseConnection();
                return this.uart.OpenConnection(portName);
            }
            catch (DetailedException exception)
            {
                this.uart.HandleDetailedExceptionCatch(exception);
                return false;
            }
        }

        /// <summary>
        /// Gets the name of the current port
        /// </summary>
        public string GetCurrentPortName()
        {
            return this.uart.GetCurrentPortName();
        }

        /// <summary>
        /// Gets the firmware version the board told at connection
        /// </summary>
        public string GetFirmwareVersion()
        {
            return this.uart.Version;
        }

        /// <summary>
        /// Register rows {flag, value, address} of a sequence
        /// </summary>
        public long[][] ConvertSequenceToRegister(MeasurementSequence sequence)
        {
            return this.registerConverter.GetRegisterValues(this.BuildSequenceSpec(sequence));
        }

        /// <summary>
        /// Defines and starts the measurement of a sequence on the board
        /// </summary>
        /// <param name="sequence">the sequence to measure</param>
        /// <returns>&lt;0 failure, 0 started, &gt;0 started with that many step warnings; the text is in FeedbackMessage</returns>
        public int StartMeasurementCommunication(MeasurementSequence sequence)
        {
            if (!this.uart.IsOpen())
            {
                this.FeedbackMessage = "Not connected";
                return -1;
            }

            SequenceSpec.SequenceSpec sequenceSpec = this.BuildSequenceSpec(sequence);
            int techniqueIndex = sequenceSpec.SequenceSteps.FindIndex(step => step.StepName == sequence.CurrentMeasurementTechnique);
            if (techniqueIndex < 0)
            {
                this.FeedbackMessage = "No measurement technique in sequence";
                return -1;
            }

            MeasurementTechnique technique = this.firmwareAPI.GetTechniqueAtIndex(sequenceSpec, techniqueIndex);
            this.CurrentSequenceSpec = sequenceSpec;
            this.currentRegisterData = new List<long>();
            this.IsMeasuring = true;

            string responseJSON;
            if (!this.uart.DefineMeasurementSequence(sequenceSpec, technique, out responseJSON))
            {
                this.FeedbackMessage = "The board did not accept the measurement sequence";
                return -1;
            }

            MeasurementSequenceResponse response = (MeasurementSequenceResponse)this.jsonParser.StringToObject(responseJSON, typeof(MeasurementSequenceResponse));
            List<MeasurementResponse> warnings = response.MeasurementResponse.Where(step => step.ErrorCode != 0).ToList();
            this.pollPeriod = response.ReadInterval > 0 ? response.ReadInterval : this.firmwareAPI.EdaSamplePeriodMS;

            if (!this.uart.StartMeasurement())
            {
                this.FeedbackMessage = "The board did not start the measurement";
                return -1;
            }

            this.FeedbackMessage = warnings.Count == 0
                ? "Measurement started"
                : string.Join(" ", warnings.Select(step => step.StepName + ": " + step.Response));
            return warnings.Count;
        }

        /// <summary>
        /// Polls the results in the background until the measurement completes or is stopped
        /// </summary>
        public void ReadMeasurementResults()
        {
            this.pendingHalfWords = new List<long>();
            this.isFirstBlock = true;
            this.isPolling = true;
            int run = ++this.pollRun;
            Task.Run(() => this.PollResults(run));
        }

        /// <summary>
        /// Stops the measurement
        /// </summary>
        public void StopMeasurement()
        {
            lock (this.pollLock)
            {
                this.isPolling = false;
            }
            try
            {
                this.uart.TerminateMeasurement();
            }
            catch (Exception exception)
            {
                this.FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Failure, FeedbackMessage = "Terminating the measurement failed: " + exception.Message };
            }
            this.IsMeasuring = false;
        }

        /// <summary>
        /// Reads a result batch each poll period and hands it on as CurrentRegisterData, until a newer run starts
        /// </summary>
        private void PollResults(int run)
        {
            bool isComplete = false;
            while (!isComplete)
            {
                Thread.Sleep(this.pollPeriod);
                List<long> words;
                bool isReadOK;
                lock (this.pollLock)
                {
                    if (!this.isPolling || run != this.pollRun)
                    {
                        return;
                    }
                    isReadOK = this.ReadResultWords(out words);
                    if (isReadOK)
                    {
                        this.uart.IsMeasurementComplete(out isComplete);
                        if (isComplete)
                        {
                            List<long> lastWords;
                            isReadOK = this.ReadResultWords(out lastWords);
                            words.AddRange(lastWords);
                        }
                    }
                    this.isPolling = isReadOK && !isComplete;
                }

                if (words.Count > 0)
                {
                    this.CurrentRegisterData = words;
                }
                if (!isReadOK)
                {
                    this.FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Failure, FeedbackMessage = "Reading the measurement results failed" };
                    isComplete = true;
                }
            }
            this.IsMeasuring = false;
        }

        /// <summary>
        /// Reads the 16-bit halves of the board and pairs them into 32-bit words; an odd last half waits for the next read
        /// </summary>
        private bool ReadResultWords(out List<long> words)
        {
            long[] halfWords;
            bool isReadOK = this.uart.ReadFIFOResults(out halfWords);
            words = new List<long>();
            if (halfWords != null)
            {
                this.pendingHalfWords.AddRange(halfWords);
            }
            int pairedCount = this.pendingHalfWords.Count & ~1;
            if (pairedCount > 0)
            {
                words = new FirmwareResults(this.pendingHalfWords.GetRange(0, pairedCount), this.isFirstBlock).Fifoelements;
                this.pendingHalfWords.RemoveRange(0, pairedCount);
                this.isFirstBlock = false;
            }
            return isReadOK;
        }

        /// <summary>
        /// One sequence step per tool, named as the tool, with the values of its sub-tools
        /// </summary>
        private SequenceSpec.SequenceSpec BuildSequenceSpec(MeasurementSequence sequence)
        {
            SequenceSpec.SequenceSpec sequenceSpec = new SequenceSpec.SequenceSpec() { SequenceSteps = new List<SequenceStep>() };
            foreach (IToolControl tool in sequence.CurrentSequence)
            {
                SequenceStep step = new SequenceStep() { StepName = tool.ToolName, StepValues = new List<SubToolValues>() };
                if (tool is NormalToolControl normalTool)
                {
                    foreach (SubTool subTool in normalTool.SubTools.OfType<SubTool>())
                    {
                        step.StepValues.Add(new SubToolValues()
                        {
                            SubToolName = subTool.SubToolName,
                            SubToolValue = subTool.ToolControl.ControlValue.ToString(CultureInfo.InvariantCulture),
                            SubToolUIValue = GetUIValue(subTool.ToolControl)
                        });
                    }
                }
                else if (tool is SwitchMatrixToolControl switchMatrixTool)
                {
                    step.StepValues = GetSwitchMatrixValues(switchMatrixTool);
                }
                else if (tool is MMRRegister mmrTool)
                {
                    foreach (RegisterMapDetails.RegisterMap register in mmrTool.RegisterList)
                    {
                        step.StepValues.Add(new SubToolValues() { SubToolName = register.Name, SubToolValue = register.RegisterValue.ToString(CultureInfo.InvariantCulture) });
                    }
                }
                sequenceSpec.SequenceSteps.Add(step);
            }
            return sequenceSpec;
        }

        /// <summary>
        /// The switch values of a switch-matrix tool (a method of its own: SwitchMatrixLogic needs WPF, loaded only here)
        /// </summary>
        private static List<SubToolValues> GetSwitchMatrixValues(SwitchMatrixToolControl tool)
        {
            return (tool.SwitchMatrixLogicReference ?? new SwitchMatrixLogic.SwitchMatrixLogic(tool.SVGFilePath)).GetSubToolValues();
        }

        /// <summary>
        /// The text shown for a sub-tool value: the display text of a select control, else the number
        /// </summary>
        private static string GetUIValue(ToolUIParameters control)
        {
            if (control.ControlType == "select" && control.ValidValues != null)
            {
                for (int index = 0; index < control.ValidValues.Count; index++)
                {
                    if (Math.Abs(control.ValidValues[index] - control.ControlValue) < 0.001)
                    {
                        return control.DisplayValues[index];
                    }
                }
            }
            return control.ControlValue.ToString(CultureInfo.InvariantCulture);
        }

        private void ForwardFeedback(string propertyName, Feedback feedback)
        {
            if (propertyName == "FeedbackOfActions")
            {
                this.FeedbackOfActions = feedback;
            }
        }

        #endregion Methods
    }
}
