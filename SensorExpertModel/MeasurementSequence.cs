using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using SensorExpertModel.SequenceValidation;
using SensorExpertModel.Tools;

namespace SensorExpertModel
{
    /// <summary>
    /// Measurement sequence: the tools of the work area, the default sequence, the toolbox and the validation rules
    /// </summary>
    [DataContract]
    [KnownType(typeof(Impedance))]
    [KnownType(typeof(Amperometry))]
    [KnownType(typeof(OpenCircuitPotential))]
    [KnownType(typeof(BodyImpedance))]
    [KnownType(typeof(ThreeWireImpedance))]
    [KnownType(typeof(FourWireImpedance))]
    [KnownType(typeof(BioImpedance))]
    [KnownType(typeof(ElectrodermalActivity))]
    [KnownType(typeof(LinearSweepVoltammetry))]
    [KnownType(typeof(CyclicVoltammetry))]
    [KnownType(typeof(SquareWaveVoltammetry))]
    [KnownType(typeof(Electrocardiogram))]
    [KnownType(typeof(ChronoAmperometry))]
    [KnownType(typeof(BatteryImpedance))]
    [KnownType(typeof(ElectrodeConfig))]
    [KnownType(typeof(CellOff))]
    [KnownType(typeof(CellOn))]
    [KnownType(typeof(MMRRegister))]
    [KnownType(typeof(Filtering))]
    [KnownType(typeof(Resistance))]
    [KnownType(typeof(DFT))]
    [KnownType(typeof(Attenuation))]
    [KnownType(typeof(SwitchMatrix))]
    [KnownType(typeof(Shunt))]
    [KnownType(typeof(HighBandwidth))]
    [KnownType(typeof(LowBandwidth))]
    public class MeasurementSequence : INotifyPropertyChanged
    {
        private string currentMeasurementTechnique;

        /// <summary>
        /// New empty MeasurementSequence object
        /// </summary>
        public MeasurementSequence()
        {

        }

        /// <summary>
        /// Copy MeasurementSequence object; the tools of the current sequence are copied, the rest is shared
        /// </summary>
        /// <param name="sequence">source sequence</param>
        /// <param name="copyValue">need to copy the tool values</param>
        public MeasurementSequence(MeasurementSequence sequence, bool copyValue = false)
        {
            this.CurrentSequence = sequence.CurrentSequence.Select(tool => ToolModelTypeFinder.GetToolViewModelType(tool, copyValue)).ToList();
            this.DefaultSequence = sequence.DefaultSequence;
            this.CurrentToolBoxControls = sequence.CurrentToolBoxControls;
            this.ValidationRules = sequence.ValidationRules;
            this.DefaultToolHelpPath = sequence.DefaultToolHelpPath;
            if (sequence.MeasurementTechniques != null)
            {
                this.MeasurementTechniques = new List<string>(sequence.MeasurementTechniques);
            }
            else
            {
                this.PopulateMeasurementTechniques();
            }
            this.FindCurrentMeasurementTechnique();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>
        /// Gets or sets the tools of the work area, in order
        /// </summary>
        [DataMember]
        public List<IToolControl> CurrentSequence { get; set; }

        /// <summary>
        /// Gets or sets the default sequence
        /// </summary>
        [DataMember]
        public List<IToolControl> DefaultSequence { get; set; }

        /// <summary>
        /// Gets or sets the toolbox groups
        /// </summary>
        [DataMember]
        public List<ToolGroup> CurrentToolBoxControls { get; set; }

        /// <summary>
        /// Gets or sets the validation rules
        /// </summary>
        [DataMember]
        public List<SequenceValidationRule> ValidationRules { get; set; }

        /// <summary>
        /// Gets or sets the default help path
        /// </summary>
        [DataMember]
        public string DefaultToolHelpPath { get; set; }

        /// <summary>
        /// Gets or sets the tool names of the measurement techniques
        /// </summary>
        [DataMember]
        public List<string> MeasurementTechniques { get; set; }

        /// <summary>
        /// Gets or sets the tool name of the measurement technique of the current sequence, null if none
        /// </summary>
        [DataMember]
        public string CurrentMeasurementTechnique
        {
            get
            {
                return this.currentMeasurementTechnique;
            }
            set
            {
                if (this.currentMeasurementTechnique != value)
                {
                    this.currentMeasurementTechnique = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentMeasurementTechnique"));
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the current measurement technique from the first technique tool of the current sequence
        /// </summary>
        public void FindCurrentMeasurementTechnique()
        {
            this.CurrentMeasurementTechnique = this.CurrentSequence.FirstOrDefault(tool => this.MeasurementTechniques.Contains(tool.ToolName))?.ToolName;
        }

        /// <summary>
        /// Makes a newly placed technique tool the current measurement technique
        /// </summary>
        /// <param name="toolName">name of the placed tool</param>
        public void VerifyTechnique(string toolName)
        {
            if (this.MeasurementTechniques.Contains(toolName))
            {
                this.CurrentMeasurementTechnique = toolName;
            }
            else
            {
                this.FindCurrentMeasurementTechnique();
            }
        }

        /// <summary>
        /// Rebuilds the technique names from the toolbox groups
        /// </summary>
        public void PopulateMeasurementTechniques()
        {
            this.MeasurementTechniques = this.CurrentToolBoxControls
                .Where(group => group.ToolGroupType == ToolGroupType.MeasurementTechnique)
                .SelectMany(group => group.Tools)
                .Select(tool => tool.ToolName)
                .ToList();
        }

        /// <summary>
        /// Sets the current sequence to fresh copies of the default sequence
        /// </summary>
        public void LoadDefaultSequence()
        {
            if (this.DefaultSequence == null)
            {
                return;
            }
            this.CurrentSequence = this.DefaultSequence.Select(tool => ToolModelTypeFinder.GetToolViewModelType(tool, true)).ToList();
            this.FindCurrentMeasurementTechnique();
        }

        /// <summary>
        /// New tool made from the toolbox tool of the given name
        /// </summary>
        /// <param name="toolName">tool name</param>
        /// <param name="copyValue">need to copy the tool values</param>
        /// <returns>new tool</returns>
        public IToolControl GetNewToolRegisterMapFromToolBox(string toolName, bool copyValue)
        {
            return ToolModelTypeFinder.GetToolViewModelType(this.CurrentToolBoxControls.SelectMany(group => group.Tools).First(tool => tool.ToolName == toolName), copyValue);
        }

        /// <summary>
        /// Applies the validation rules to the current sequence
        /// </summary>
        /// <returns>"Error" (MaxCount, Required broken), "Warning" (Position broken) or "Ready", with the messages of the broken rules</returns>
        public KeyValuePair<string, string> Evaluate()
        {
            List<string> errors = new List<string>();
            List<string> warnings = new List<string>();
            foreach (SequenceValidationRule rule in this.ValidationRules)
            {
                List<int> ruleTools = this.IndexesOf(rule.ToolGroup == null ? "Tool" : "ToolGroup", rule.ToolGroup ?? rule.ToolName);
                switch (rule.RuleType)
                {
                    case "MaxCount":
                        if (ruleTools.Count > rule.Count)
                        {
                            errors.Add(rule.RelatedData);
                        }
                        break;
                    case "Required":
                        if (ruleTools.Count == 0)
                        {
                            errors.Add(rule.RelatedData);
                        }
                        break;
                    case "Position":
                        List<int> others = this.IndexesOf(rule.Position.Type, rule.Position.Name);
                        if (ruleTools.Count > 0 && others.Count > 0 &&
                            (rule.Position.Place == "Before" ? ruleTools.Max() > others.Min() : ruleTools.Min() < others.Max()))
                        {
                            warnings.Add(rule.RelatedData);
                        }
                        break;
                }
            }

            string message = string.Join(" ", errors.Concat(warnings));
            return new KeyValuePair<string, string>(errors.Count > 0 ? "Error" : warnings.Count > 0 ? "Warning" : "Ready", message);
        }

        /// <summary>
        /// Positions in the current sequence of the tools of a tool group ("ToolGroup") or of a tool name (else)
        /// </summary>
        private List<int> IndexesOf(string type, string name)
        {
            return Enumerable.Range(0, this.CurrentSequence.Count)
                .Where(index => (type == "ToolGroup" ? this.CurrentSequence[index].ToolGroupName : this.CurrentSequence[index].ToolName) == name)
                .ToList();
        }

        #endregion Methods
    }
}
