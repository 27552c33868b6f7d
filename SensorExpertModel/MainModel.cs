/*
 * Builds the application's working model from a JSON tools file: a register and field map, the
 * default measurement sequence with its tool box groups, validation rules, and the graph types
 * offered for each measurement technique. The constructor's order matters, because each step reads
 * what an earlier one set up: registers before tools, LatestData before graph types are listed,
 * and the communication handler before the COM port is checked. A measurement is started through
 * SequenceNewTry. The handler then raises PropertyChanged for CurrentRegisterData, and each chunk
 * it reports is appended to the current checkpoint's raw data and converted into graph series
 * through GraphDataConverter. Checkpoints are kept newest first, and the graph code reads the one
 * at index 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using GraphDataConverter;
using Utilities;
using Utilities.JSONParser;
using Utilities.JSONParser.JSONClasses;
using SensorExpertModel.RegisterMapDetails;
using SensorExpertModel.Tools;
using SensorExpertModel.SequenceValidation;
using System.Linq;

namespace SensorExpertModel
{
    /// <summary>
    /// Central state holder: the parsed register map, the sequence being edited, the checkpoints,
    /// the latest graph parameters and the device handler all live here and refer to one another.
    /// </summary>
    public class MainModel
    {
        /// <summary>
        /// Used for the tools data, the register mapping and firmware versions, and also to
        /// deserialize Checkpoints.json and Config.json.
        /// </summary>
        public JSONParserEngine jsonParser;
        /// <summary>
        /// Set only by CreateNewCheckpoint; the CurrentRegisterData handler appends incoming device
        /// data to it, so a checkpoint has to be created before device data arrives.
        /// </summary>
        private CheckpointModel currentCheckpoint;
        /// <summary>
        /// Accepts a sign, a decimal point and thousands separators, but no exponent or hex; for
        /// example "-1,000.5" parses as -1000.5 when read as a double.
        /// </summary>
        private NumberStyles numberStyle = (NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands);
        /// <summary>
        /// Fixed en-US culture, so '.' is always the decimal point and ',' the group separator
        /// whatever the machine locale is.
        /// </summary>
        private CultureInfo cultureInfo =  CultureInfo.CreateSpecificCulture("en-US"); 
        /// <summary>
        /// The default file name is resolved against the working directory.
        /// </summary>
        public MainModel(string jsontoolsfilename = "tools.json")
        {
            jsonParser = new JSONParserEngine();
            // Must run first, because every following load step reads the parser's
            // RegisterFieldMapping, Tools and related data.
            jsonParser.ParseJSONData(jsontoolsfilename);
            // Fills RegisterDetails and FieldDetails, then SequenceDetails and GraphTypes;
            // RefreshGraphPlotTypes below depends on the last two.
            LoadRegisters();
            // Created before LoadCheckpoints so that the list stays empty, not null, when the file
            // is absent or fails to parse.
            CheckPointModel = new List<CheckpointModel>();
            LoadCheckpoints();
            // Must exist before RefreshGraphPlotTypes writes its GraphTypeList and
            // GraphTypeHelpPathList.
            LatestData = new LatestGraphParameters();
            GraphDataConverter = new GraphDataConverter.GraphDataConverter();
            DeviceCommunicationHandler = new CommunicationHandler(this);
            // Needs DeviceCommunicationHandler, because the saved port is checked against its
            // PortsAvailable.
            SetCOMPort();
            CurrentRawRegisterData = new List<long>();
            RefreshGraphPlotTypes();
            // Hooked to this SequenceDetails instance only; CreateNewSequenceFromCheckPoint hooks
            // the replacement instance again.
            SequenceDetails.PropertyChanged += SequenceDetails_PropertyChanged;
            DeviceCommunicationHandler.PropertyChanged += DeviceCommunicationHandler_PropertyChanged;
        }

        /// <summary>
        /// Keyed by register Id; a duplicate Id makes Add throw, which ends ConstructRegMap with
        /// the map only partly filled.
        /// </summary>
        public Dictionary<string, RegisterMapDetails.RegisterMap> RegisterDetails { get; set; }

        /// <summary>
        /// Keyed by field Id across all registers; when an Id repeats, the first Field object is
        /// kept and later ones only overwrite its FieldName.
        /// </summary>
        public Dictionary<string, RegisterMapDetails.Field> FieldDetails { get; set; }

        /// <summary>
        /// Replaced wholesale by CreateNewSequenceFromCheckPoint, so callers should not hold on to
        /// an old instance.
        /// </summary>
        public MeasurementSequence SequenceDetails { get; set; }

        /// <summary>
        /// Shares its list object with the newest checkpoint's RawRegisterData once
        /// CreateNewCheckpoint has run.
        /// </summary>
        public List<long> CurrentRawRegisterData { get; set; }

        /// <summary>
        /// Newest first: CreateNewCheckpoint inserts at index 0, and SetGraphDataByType reads index
        /// 0.
        /// </summary>
        public List<CheckpointModel> CheckPointModel { get; set; }

        public LatestGraphParameters LatestData { get; set; }

        public CommunicationHandler DeviceCommunicationHandler { get; set; }

        /// <summary>
        /// Stays null when Config.json does not exist.
        /// </summary>
        public Configuration Configurations { get; set; }

        public GraphDataConverter.GraphDataConverter GraphDataConverter { get; set; }

        /// <summary>
        /// Supported Graph Types - String(Measurement Techince) : string array of supported graphs 
        /// </summary>
        public Dictionary<string, string[]> GraphTypes { get; set; }

        /// <summary>
        /// Supported Graph Types - String(Measurement Techince) : string array of help path for supported graphs 
        /// </summary>
        public Dictionary<string, string[]> GraphTypesHelpPath { get; set; }

        /// <summary>
        /// Loading the check points from last application exit
        /// </summary>
        public void LoadCheckpoints()
        {
            // Relative path; a missing file leaves the list as it was.
            if (File.Exists("Checkpoints.json"))
            {
                string CheckPointData = File.ReadAllText("Checkpoints.json");
                try
                {
                    // On a parse failure the existing list is kept and the error is only logged.
                    CheckPointModel = (List<CheckpointModel>)jsonParser.StringToObject(CheckPointData, typeof(List<CheckpointModel>));
                }
                catch (Exception exception)
                {
                    // The whole file content is written into the log along with the exception
                    // message.
                    LogEvent.EventLog("Parsing \"" + CheckPointData + "\" from checkpoints.json encountered an error : " + exception.Message);
                }
            }
        }
        /// <summary>
        /// Loading the json register and tools list to ui application
        /// </summary>
        public void LoadRegisters()
        {
            //registerFieldDetails
            FieldDetails = new Dictionary<string, Field>();
            // Must run before ConstructMeasurementSequenceStructure, which builds the MMR Register
            // tool's register list from RegisterDetails.
            ConstructRegMap(jsonParser.RegisterFieldMapping.RegBlocks);
       
            ConstructMeasurementSequenceStructure(jsonParser.Tools.SequenceToolsList);
        }

        /// <summary>
        /// Constructing the register and field mapping for the application
        /// </summary>
        /// <param name="regBlocks"></param>
        public void ConstructRegMap(Utilities.JSONParser.JSONClasses.RegBlocks[] regBlocks)
        {
            // A single try covers all blocks, so the first bad register or field stops the parse
            // and leaves the maps partly built.
            try
            {                
                // A fresh dictionary on each call; FieldDetails, however, is created by
                // LoadRegisters and not here.
                RegisterDetails = new Dictionary<string, RegisterMapDetails.RegisterMap>();
                foreach (var regBlock in regBlocks)
                {
                    foreach (var register in regBlock.Registers)
                    {
                        // Address and DefaultValue are hexadecimal strings; for example "1A" gives
                        // 26, and Convert.ToInt64 with base 16 also accepts a "0x" prefix.
                        RegisterMapDetails.RegisterMap registerMap = new RegisterMapDetails.RegisterMap
                        {
                            Id = register.Id,
                            Address = Convert.ToInt64(register.Address, 16),
                            BlockName = regBlock.Desc,
                            RegisterValue = Convert.ToInt64(register.DefaultValue, 16),
                            Description = register.Desc,
                            Mode = register.Mode,
                            Name = register.Name,
                            RegisterSize = Convert.ToInt32(register.Size)
                        };
                        registerMap.Fields = new List<Field>();

                        // Parsing the register field data to register 
                        foreach (var field in register.Fields)
                        {
                            Field registerField = new Field();
                            registerField.FieldId = field.Id;
                            registerField.FieldName = field.Name;
                            registerField.Description = field.Desc;
                            // Bit positions go through the en-US style above, so a value such as
                            // "+3" is accepted.
                            registerField.StartBit = int.Parse(field.Start, numberStyle, cultureInfo);
                            registerField.StopBit = int.Parse(field.Stop, numberStyle, cultureInfo);
                            // The field points back to its register, and at 197 the UI control
                            // points back to the field, so either can be reached from the other.
                            registerField.RegisterReference = registerMap;
                            registerField.FieldControl = new FieldUIParameters
                            {
                                ControlName = field.Name,
                                ControlType = field.Uidisplay.Type,
                                MaxValue = field.Uidisplay.Max,
                                MinValue = field.Uidisplay.Min
                            };

                            // Field Control Values Display or Valid chekbox and its values
                            if (field.Uidisplay.Options != null)
                            {                                
                                registerField.FieldControl.DisplayValues = new List<string>();
                                registerField.FieldControl.ValidValues = new List<double>();
                                for (int index = 0; index < field.Uidisplay.Options.Length; index++)
                                {
                                    registerField.FieldControl.DisplayValues.Add(field.Uidisplay.Options[index].Display);
                                    registerField.FieldControl.ValidValues.Add(long.Parse(field.Uidisplay.Options[index].ValidValue, numberStyle, cultureInfo));
                                }
                            }

                            registerField.FieldControl.FieldReference = registerField;

                            registerMap.Fields.Add(registerField);

                            // Even on a duplicate Id the field is still in its own register's
                            // Fields list; only the shared lookup keeps the first object.
                            if (!FieldDetails.ContainsKey(field.Id))
                            {
                                FieldDetails.Add(field.Id, registerField);
                            }
                            else
                            {
                                FieldDetails[field.Id].FieldName = field.Name;
                            }
                        }

                        // Added only after all of its fields parsed, so a register whose field
                        // fails never enters the map.
                        RegisterDetails.Add(registerMap.Id, registerMap);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are printed and logged but not rethrown, so the constructor goes on with
                // whatever was built.
                Console.WriteLine("[Error] in Parsing Register Feilds\nError Details: " + exception.Message);
                LogEvent.EventLog("[Error] in Parsing Register Feilds\nError Details: " + exception.Message);
            }
        }

        public string GetLatestVersion()
        {
            return jsonParser.FirmwareVersions.Version;
        }

        /// <summary>
        /// Returns the handler's message type paired with its FeedbackMessage; a negative type
        /// means the start failed and the IsMeasuring flag is cleared.
        /// </summary>
        public KeyValuePair<int, string> SequenceNewTry(MeasurementSequence sequence)
        {
            int messageType = DeviceCommunicationHandler.StartMeasurementCommunication(sequence);
            if(messageType > -1)
            {
                // Converter state is reset before the results for this run are read.
                GraphDataConverter.ResetGraphData();
                DeviceCommunicationHandler.ReadMeasurementResults();

            }
            else
            {
                DeviceCommunicationHandler.IsMeasuring = false;
            }
            return new KeyValuePair<int, string>(messageType, DeviceCommunicationHandler.FeedbackMessage);
        }

        /// <summary>
        /// Each row of the returned array carries a value at index 1 and an address at index 2;
        /// every register in RegisterDetails whose address matches a row takes that row's value.
        /// </summary>
        public long[][] GetRegisterSequence(MeasurementSequence sequence)
        {
            long[][] programmingSequence = this.DeviceCommunicationHandler.ConvertSequenceToRegister(sequence);

            // GetLength(0) on a jagged array is its row count.
            for(int index = 0; index < programmingSequence.GetLength(0); index ++)
            {
                // Only the last three hex digits are compared: a row address of 0x1234 formats as
                // "00001234", and Substring(5) gives "234", which matches a register at 0x234. A
                // register address above 0xFFF formats to more than three digits and never
                // matches.
                string addressInHex = programmingSequence[index][2].ToString("X8").Substring(5);
                foreach(KeyValuePair<string, RegisterMap> registerDetails in this.RegisterDetails)
                {
                    if(registerDetails.Value.Address.ToString("X3") == addressInHex)
                    {
                        // When several rows hit the same address, the later row's value is the one
                        // that remains.
                        registerDetails.Value.RegisterValue = programmingSequence[index][1];
                    }
                }
            }

            return programmingSequence;
        }

        public void AbortMeasurementInProgress()
        {
            this.DeviceCommunicationHandler.StopMeasurement();
        }

        /// <summary>
        /// The name starts at "CheckPoint" plus count+1 and is bumped until no existing name starts
        /// with it. For example, with two checkpoints and an existing "CheckPoint3 10:05 AM", the
        /// candidate "CheckPoint3" collides and becomes "CheckPoint4". The prefix test also means
        /// "CheckPoint1" collides with "CheckPoint12 ...".
        /// </summary>
        public CheckpointModel CreateNewCheckpoint(MeasurementSequence sequence)
        {
            string checkPointName = String.Empty;
            int checkPointCount = this.CheckPointModel.Count + 1;
            CheckpointModel checkPoint;

            try
            {
                bool uniqueCheckPointNameFound = false;
                checkPointName = "CheckPoint" + checkPointCount.ToString();

                // After any collision the whole list is scanned again, so the loop ends only after
                // one full pass with no prefix match.
                while (!uniqueCheckPointNameFound)
                {
                    uniqueCheckPointNameFound = true;
                    foreach (CheckpointModel createdCheckpoint in this.CheckPointModel)
                    {
                        if (createdCheckpoint.CheckpointName.StartsWith(checkPointName))
                        {
                            uniqueCheckPointNameFound = false;
                            checkPointCount++;
                            checkPointName = "CheckPoint" + checkPointCount.ToString();
                        }
                    }
                }

                // "hh:mm tt" is a 12-hour time; the AM/PM designator comes from the current
                // culture.
                checkPointName = checkPointName + " " + DateTime.Now.ToString("hh:mm tt");
            }
            catch (Exception exception)
            {
                // The fallback name uses the count reached so far without any uniqueness check.
                checkPointName = "CheckPoint" + checkPointCount.ToString() + " " + DateTime.Now.ToString("hh:mm tt");
                Console.WriteLine("[Error] in new CheckPoint name generation. \nError Details: " + exception.Message);
                LogEvent.EventLog("[Error] in new CheckPoint name generation. \nError Details: " + exception.Message);
            }

            checkPoint = new CheckpointModel();
            checkPoint.CheckpointName = checkPointName;
            checkPoint.TimeofCreation = DateTime.Now;
            checkPoint.MeasurementSequence = sequence;

            checkPoint.GraphXValue = new List<double>();
            checkPoint.GraphYValue = new List<List<double>>();
            checkPoint.CurrentGraphXValue = new List<double>();
            checkPoint.CurrentGraphYValue = new List<List<double>>();

            // From now on, device data reported by the handler is appended to this checkpoint.
            currentCheckpoint = checkPoint;

            // The same list object is assigned to both properties, so appends through the
            // checkpoint also grow CurrentRawRegisterData, which SetGraphDataByType checks.
            CurrentRawRegisterData = new List<long>();
            checkPoint.RawRegisterData = CurrentRawRegisterData;            
            // Seeds the graph series from whatever data the handler already holds, while
            // RawRegisterData starts out empty.
            AddGraphPlotsData(checkPoint);

            // Inserted at index 0 so that the new checkpoint becomes the one the graph code reads.
            this.CheckPointModel.Insert(0, checkPoint);
            return checkPoint;
        }

        /// <summary>
        /// Removes only the first checkpoint whose name is an exact ordinal match; if nothing
        /// matches, the list is left unchanged.
        /// </summary>
        public void DeleteCheckpoint(string name)
        {
            foreach (CheckpointModel checkpoint in this.CheckPointModel)
            {
                if (string.Equals(checkpoint.CheckpointName, name))
                {
                    // Returning right after Remove ends the enumeration before the modified list
                    // is iterated again, which would throw InvalidOperationException.
                    this.CheckPointModel.Remove(checkpoint);
                    return;
                }
            }
        }

        /// <summary>
        /// Recomputes the newest checkpoint's graphs for another plot type from all of its raw
        /// data, replacing both the current and the accumulated series. Nothing happens while no
        /// data has arrived.
        /// </summary>
        public void SetGraphDataByType(string selectedGraphPlot)
        {
            if (this.CurrentRawRegisterData.Count > 0 && this.CheckPointModel.Count > 0)
            {
                ResetGraphData();
                var graphData = GetGraphData(selectedGraphPlot, this.CheckPointModel[0].RawRegisterData);

                if (this.CheckPointModel.Count > 0)
                {
                    this.CheckPointModel[0].CurrentGraphXValue = graphData.XAxisSeries;
                    // The outer list of Y series is copied for the current view, but the inner
                    // series lists, the X list and GraphYValue are the converter's own objects.
                    this.CheckPointModel[0].CurrentGraphYValue = new List<List<double>>(graphData.YAxesSeries);
                    this.CheckPointModel[0].GraphXValue = graphData.XAxisSeries;
                    this.CheckPointModel[0].GraphYValue = graphData.YAxesSeries;
                }

                this.LatestData.XAxisTitle = graphData.XAxisLegend;
                this.LatestData.YAxisTitle = graphData.YAxisTitle;
                this.LatestData.xMinimum = graphData.xMinimum;
                this.LatestData.WindowSize = graphData.WindowSize;
                this.LatestData.YAxisLegends = graphData.YAxesLegends;
                // Copies exactly four info-pane entries, so both source and target arrays need at
                // least four elements.
                Array.Copy(graphData.InfoPaneNames, this.LatestData.GraphFieldNames, 4);
                Array.Copy(graphData.InfoPaneValues, this.LatestData.GraphFieldValues, 4);
            }
        }

        /// <summary>
        /// Works on a copy of the checkpoint's sequence and re-lists graph types for its technique;
        /// the handler is attached to the new instance, while the old instance keeps its
        /// subscription.
        /// </summary>
        public void CreateNewSequenceFromCheckPoint(MeasurementSequence sequence)
        {
            this.SequenceDetails = new MeasurementSequence(sequence, true);
            this.RefreshGraphPlotTypes();
            SequenceDetails.PropertyChanged += SequenceDetails_PropertyChanged;
        }

        #region Constructing Measurement Tool Sequence
        /// <summary>
        /// Constructing the Default MeasurementSequenceStructure
        /// </summary>
        /// <param name="sequence"></param>
        private void ConstructMeasurementSequenceStructure(MeasurementSequenceTools sequence)
        {
            try
            {
                // A blank instance is assigned first, so SequenceDetails is never null after this
                // method, even when parsing fails.
                SequenceDetails = new MeasurementSequence();
                MeasurementSequence DefaultSeqeunceDetails = new MeasurementSequence();
                DefaultSeqeunceDetails.CurrentSequence = new List<IToolControl>();
                DefaultSeqeunceDetails.DefaultSequence = new List<IToolControl>();
                DefaultSeqeunceDetails.MeasurementTechniques = new List<string>();

                List<IToolControl> defaultTools = new List<IToolControl>();

                //Default Seqeunce List
                foreach (Default toolItem in sequence.Defaultsequence)
                {
                    IToolControl tool = ToolModelTypeFinder.GetToolViewModelTypeByName(toolItem.Stepname);
                    tool.ToolName = toolItem.Stepname;
                    defaultTools.Add(tool);
                }

                DefaultSeqeunceDetails.DefaultToolHelpPath = sequence.Measurementsteps.DefaultHelpLink;

                //Tool Container Groups
                DefaultSeqeunceDetails.CurrentToolBoxControls = new List<ToolGroup>();

                foreach (var toolGroup in sequence.Measurementsteps.Toolgroupslist)
                {
                    ToolGroup toolGroupCollection = new ToolGroup();
                    toolGroupCollection.Name = toolGroup.Name;
                    // Spaces are removed before the enum parse, so a GroupType of "Switch Matrix"
                    // becomes SwitchMatrix; an unknown name throws and ends the build.
                    toolGroupCollection.ToolGroupType = (ToolGroupType)Enum.Parse(typeof(ToolGroupType), toolGroup.GroupType.Replace(" ", string.Empty));
                    toolGroupCollection.Tools = new List<IToolControl>();

                    // Only the three listed group types get tools; any other type yields an empty
                    // group.
                    switch (toolGroupCollection.ToolGroupType)
                    {
                        //Switch Matrix ItemUI Creation
                        case ToolGroupType.SwitchMatrix:
                            {
                                foreach (var toolItem in toolGroup.Toolslist)
                                {
                                    SwitchMatrixToolControl tool = ToolModelTypeFinder.GetToolViewModelTypeByName(toolItem.Name) as SwitchMatrixToolControl;
                                    tool.ToolName = toolItem.Name;
                                    tool.ToolIcon = toolItem.Icon;
                                    tool.ToolHelpPath = toolItem.HelpLink;
                                    tool.ToolGroupName = toolGroupCollection.Name;
                                    tool.IsLocked = toolItem.IsLocked;
                                    tool.ToolStatus = toolItem.Toolstatus;

                                    tool.SVGFilePath = toolItem.SVGFilePath;
                                    tool.HTMLContents = string.Empty;
                                    toolGroupCollection.Tools.Add(tool);
                                    tool.SwitchMatrixLogicReference = null;
                                }
                                break;
                            }
                        case ToolGroupType.NormalTool:
                        case ToolGroupType.MeasurementTechnique:
                            {
                                foreach (var toolItem in toolGroup.Toolslist)
                                {
                                    // Matched by exact name. This tool takes only the first
                                    // subtool entry and lists every register from RegisterDetails,
                                    // so it depends on ConstructRegMap having run.
                                    if (toolItem.Name == "MMR Register")
                                    {
                                        MMRRegister toolControl = new MMRRegister();
                                        toolControl.ToolName = toolItem.Name;
                                        toolControl.ToolHelpPath = toolItem.HelpLink;
                                        toolControl.ToolIcon = toolItem.Icon;
                                        toolControl.ToolGroupName = toolGroupCollection.Name;
                                        toolControl.IsLocked = toolItem.IsLocked;
                                        toolControl.ToolStatus = toolItem.Toolstatus;
                                        toolControl.SubTools = new List<ISubTool>();

                                        //Subtool - Register Map Lists 
                                        SubToolMap subToolReg = new SubToolMap();
                                        subToolReg.SubToolName = toolItem.Subtoolslist[0].Name;
                                        subToolReg.SubToolUnit = toolItem.Subtoolslist[0].Unit;

                                        toolControl.RegisterList = new List<RegisterMapDetails.RegisterMap>();
                                        foreach (KeyValuePair<string, RegisterMapDetails.RegisterMap> register in this.RegisterDetails)
                                        {
                                            // A new RegisterMap is built from each RegisterDetails
                                            // entry for this tool's list.
                                            RegisterMapDetails.RegisterMap registerMap = new RegisterMap(register.Value, false, true);
                                            toolControl.RegisterList.Add(registerMap);
                                        }
                                        toolControl.SubTools.Add(subToolReg);
                                        toolGroupCollection.Tools.Add(toolControl);
                                    }
                                    else
                                    {
                                    NormalToolControl toolControl = ToolModelTypeFinder.GetToolViewModelTypeByName(toolItem.Name) as NormalToolControl;
                                        toolControl.ToolName = toolItem.Name;
                                        toolControl.ToolIcon = toolItem.Icon;
                                        toolControl.ToolHelpPath = toolItem.HelpLink;
                                        toolControl.ToolGroupName = toolGroupCollection.Name;
                                        toolControl.IsLocked = toolItem.IsLocked;
                                        toolControl.ToolStatus = toolItem.Toolstatus;
                                        toolControl.SubTools = new List<ISubTool>();
                                        if (toolItem.Subtoolslist != null)
                                        {
                                            foreach (var subToolItem in toolItem.Subtoolslist)
                                            {
                                                SubTool subTool = new SubTool();
                                                subTool.SubToolName = subToolItem.Name;
                                                subTool.SubToolUnit = subToolItem.Unit;
                                                subTool.SubToolHelpPath = subToolItem.HelpLink;
                                                subTool.SubToolGroupName = subToolItem.SubToolGroupName;
                                                subTool.SubToolGroupState = subToolItem.SubToolGroupState;
                                                subTool.ToolControl = new ToolUIParameters
                                                {
                                                    ControlName = subToolItem.Name,
                                                    ControlType = subToolItem.Widget.Type,
                                                    MaxValue = subToolItem.Widget.Max,
                                                    MinValue = subToolItem.Widget.Min,
                                                    Visibility = subToolItem.Widget.Visibility,
                                                    ControlValue = double.Parse(subToolItem.Widget.Initval, numberStyle, cultureInfo),
                                                    DefaultValue = double.Parse(subToolItem.Widget.Initval, numberStyle, cultureInfo)
                                                };

                                            // Option labels and values are parallel lists matched
                                            // by index, as in the register fields.
                                            if (subToolItem.Widget.Optionslist != null)
                                            {                                                
                                                subTool.ToolControl.DisplayValues = new List<string>();
                                                subTool.ToolControl.ValidValues = new List<double>();
                                                for (int index = 0; index < subToolItem.Widget.Optionslist.Length; index++)
                                                {
                                                    subTool.ToolControl.DisplayValues.Add(subToolItem.Widget.Optionslist[index].Display);
                                                    subTool.ToolControl.ValidValues.Add(double.Parse(subToolItem.Widget.Optionslist[index].ValidValue, numberStyle, cultureInfo));
                                                }
                                            }

                                                subTool.ToolControl.ToolReference = toolControl;
                                                toolControl.SubTools.Add(subTool);
                                            }
                                        }

                                        // Only tools from MeasurementTechnique groups are recorded
                                        // as technique names.
                                        if(toolGroupCollection.ToolGroupType == ToolGroupType.MeasurementTechnique)
                                        {
                                            DefaultSeqeunceDetails.MeasurementTechniques.Add(toolControl.ToolName);
                                        }
                                        toolGroupCollection.Tools.Add(toolControl);
                                    }
                                }
                                break;
                            }
                    }

                    // Syncs each default step with the tool of the same name in this group: lock
                    // state, status, icon, help path and group name are copied. Normal tools get
                    // fresh SubTool objects, the MMR tool shares the group tool's RegisterList
                    // object, and switch matrix tools take the SVG path and HTML.
                    foreach(IToolControl toolControl in toolGroupCollection.Tools)
                    {
                        foreach(IToolControl toolControlDefault in defaultTools)
                        {
                            if(toolControlDefault.ToolName == toolControl.ToolName)
                            {
                                toolControlDefault.IsLocked = toolControl.IsLocked;
                                toolControlDefault.ToolStatus = toolControl.ToolStatus;

                                if(toolGroupCollection.ToolGroupType != ToolGroupType.SwitchMatrix)
                                {
                                    // The branch follows the group tool's type, and the default
                                    // step is cast with as to the same kind.
                                    if(toolControl is NormalToolControl)
                                    {
                                        NormalToolControl toolControlObject = toolControlDefault as NormalToolControl;
                                        toolControlObject.SubTools = new List<ISubTool>();
                                        foreach(ISubTool subTool in (toolControl as NormalToolControl).SubTools)
                                        {
                                            SubTool subToolDefault = subTool as SubTool;
                                            SubTool subToolDetails = new SubTool();
                                            subToolDetails.SubToolName = subTool.SubToolName;
                                            subToolDetails.SubToolUnit = subTool.SubToolUnit;
                                            subToolDetails.SubToolHelpPath = subTool.SubToolHelpPath;
                                            subToolDetails.SubToolGroupName = subTool.SubToolGroupName;
                                            subToolDetails.SubToolGroupState = subTool.SubToolGroupState;
                                            subToolDetails.ToolControl = new ToolUIParameters(subToolDefault.ToolControl, true);
                                            toolControlObject.SubTools.Add(subToolDetails);
                                        }
                                    }
                                    else
                                    {
                                        (toolControlDefault as MMRRegister).RegisterList = (toolControl as MMRRegister).RegisterList;
                                    }
                                }
                                else
                                {
                                    (toolControlDefault as SwitchMatrixToolControl).SVGFilePath = (toolControl as SwitchMatrixToolControl).SVGFilePath;
                                    (toolControlDefault as SwitchMatrixToolControl).HTMLContents = (toolControl as SwitchMatrixToolControl).HTMLContents;
                                }
                                toolControlDefault.ToolIcon = toolControl.ToolIcon;
                                toolControlDefault.ToolHelpPath = toolControl.ToolHelpPath;
                                toolControlDefault.ToolGroupName = toolGroupCollection.Name;
                            }
                        }
                    }

                    DefaultSeqeunceDetails.CurrentToolBoxControls.Add(toolGroupCollection);
                }

                // CurrentSequence holds the synced step instances; DefaultSequence holds what
                // GetToolViewModelType builds from each of them.
                foreach(IToolControl toolControl in defaultTools)
                {
                    DefaultSeqeunceDetails.CurrentSequence.Add(toolControl);
                    DefaultSeqeunceDetails.DefaultSequence.Add(ToolModelTypeFinder.GetToolViewModelType(toolControl, true));
                }

                this.SequenceDetails = DefaultSeqeunceDetails;
                // Runs after the swap so that the technique lookup sees the filled sequence.
                this.SequenceDetails.FindCurrentMeasurementTechnique();

                //Validation Rule
                this.SequenceDetails.ValidationRules = new List<SequenceValidationRule>();
                foreach (var validationRule in sequence.ValidationRules)
                {
                    SequenceValidationRule sequenceValidationRule = new SequenceValidationRule();
                    sequenceValidationRule.RuleType = validationRule.RuleType;

                    // ToolCount is optional; when it is absent, Count keeps its default.
                    if(validationRule.ToolCount != null)
                    {
                        sequenceValidationRule.Count = int.Parse(validationRule.ToolCount, numberStyle, cultureInfo);
                    }
                    sequenceValidationRule.ToolGroup = validationRule.ToolGroup;
                    sequenceValidationRule.ToolName = validationRule.ToolName;
                    sequenceValidationRule.RelatedData = validationRule.RelatedData;
                    if(validationRule.Position != null)
                    {
                        sequenceValidationRule.Position = new SensorExpertModel.SequenceValidation.Position
                        {
                            Name = validationRule.Position.Name,
                            Place = validationRule.Position.Place,
                            Type = validationRule.Position.Type
                        };
                    }

                    this.SequenceDetails.ValidationRules.Add(sequenceValidationRule);
                }

                // Keyed by technique name, so a duplicate technique makes Add throw. Help paths
                // line up with graph types by index.
                this.GraphTypes = new Dictionary<string, string[]>();
                this.GraphTypesHelpPath = new Dictionary<string, string[]>();
                foreach (Utilities.JSONParser.JSONClasses.GraphTypes graphsTypesForEachMeasurementTechnique in sequence.GraphTypes)
                {
                    string measurementTechnique = graphsTypesForEachMeasurementTechnique.MeasurementTechnique;
                    string[] graphTypesListForMeasurementTechnique = new string[graphsTypesForEachMeasurementTechnique.TechniqueGraphTypes.Length];
                    // Copied into new arrays, so these dictionaries do not hold the parser's own
                    // arrays.
                    graphsTypesForEachMeasurementTechnique.TechniqueGraphTypes.CopyTo(graphTypesListForMeasurementTechnique, 0);
                    this.GraphTypes.Add(measurementTechnique, graphTypesListForMeasurementTechnique);
                    string[] graphTypesHelpPathListForMeasurementTechnique = new string[graphsTypesForEachMeasurementTechnique.TechniqueGraphTypesHelpPath.Length];
                    graphsTypesForEachMeasurementTechnique.TechniqueGraphTypesHelpPath.CopyTo(graphTypesHelpPathListForMeasurementTechnique, 0);
                    this.GraphTypesHelpPath.Add(measurementTechnique, graphTypesHelpPathListForMeasurementTechnique);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("[Error] in ConstructMeasurementSequenceStructure  \nError Details: " + exception.Message);
                LogEvent.EventLog("[Error] in ConstructMeasurementSequenceStructure  \nError Details: " + exception.Message);
            }
        }
        #endregion

        /// <summary>
        /// Converts a copy of the handler's latest chunk using the graph type selected in
        /// LatestData. The chunk replaces the current series and is appended to the accumulated
        /// ones. For example, a first chunk of 5 points and a second of 3 leave 3 points in the
        /// current X and each current Y series, and 8 in the accumulated ones.
        /// </summary>
        private void AddGraphPlotsData(CheckpointModel checkPoint)
        {
            if(this.DeviceCommunicationHandler.CurrentRegisterData != null)
            {
                // CurrentGraphType is an index into GraphTypeList, which RefreshGraphPlotTypes
                // rebuilds.
                var graphData = GetGraphData(this.LatestData.GraphTypeList[this.LatestData.CurrentGraphType], new List<long>(this.DeviceCommunicationHandler.CurrentRegisterData));

                checkPoint.CurrentGraphXValue = graphData.XAxisSeries;
                checkPoint.GraphXValue.AddRange(checkPoint.CurrentGraphXValue);

                checkPoint.CurrentGraphYValue.Clear();

                for (int index = 0; index < graphData.YAxesSeries.Count; index++)
                {
                    // After the Clear above this always holds, so every series in the chunk is
                    // added.
                    if (index > checkPoint.CurrentGraphYValue.Count - 1)
                    {
                        checkPoint.CurrentGraphYValue.Add(graphData.YAxesSeries[index]);
                    }

                    // A series index not seen before is added as a list; existing series are
                    // extended in place.
                    if (index > checkPoint.GraphYValue.Count - 1)
                    {
                        checkPoint.GraphYValue.Add(graphData.YAxesSeries[index]);
                    }
                    else
                    {
                        checkPoint.GraphYValue[index].AddRange(graphData.YAxesSeries[index]);
                    }
                }

                this.LatestData.XAxisTitle = graphData.XAxisLegend;
                this.LatestData.YAxisTitle = graphData.YAxisTitle;
                this.LatestData.WindowSize = graphData.WindowSize;
                this.LatestData.xMinimum = graphData.xMinimum;
                this.LatestData.YAxisLegends = graphData.YAxesLegends;
                Array.Copy(graphData.InfoPaneNames, this.LatestData.GraphFieldNames, 4);
                Array.Copy(graphData.InfoPaneValues, this.LatestData.GraphFieldValues, 4);
            }
        }

        private GraphDataConverter.GraphData GetGraphData(string selectedGraphPlot, List<long> rawRegisterData)
        {
            // The handler's CurrentSequenceSpec is passed along with the raw data.
            return this.GraphDataConverter.GetGraphData(selectedGraphPlot, this.DeviceCommunicationHandler.CurrentSequenceSpec, rawRegisterData);
        }

        private void ResetGraphData()
        {
            this.GraphDataConverter.ResetGraphData();
        }

        /// <summary>
        /// Config.json is optional; a saved port that is not among the ports available now is
        /// cleared to an empty string.
        /// </summary>
        private void SetCOMPort()
        {
            if (File.Exists("Config.json"))
            {
                Configurations = (Configuration)jsonParser.StringToObject(File.ReadAllText("Config.json"), typeof(Configuration));
                if(!this.DeviceCommunicationHandler.PortsAvailable.Contains(Configurations.COMPort))
                {
                    Configurations.COMPort = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only CurrentRegisterData changes are handled; each new chunk is appended to the current
        /// checkpoint's raw data before the graphs are extended.
        /// </summary>
        private void DeviceCommunicationHandler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "CurrentRegisterData":
                    {
                        this.currentCheckpoint.RawRegisterData.AddRange(this.DeviceCommunicationHandler.CurrentRegisterData);                        
                        AddGraphPlotsData(this.currentCheckpoint);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Graph types depend on the measurement technique, so a change of technique re-lists them.
        /// </summary>
        private void SequenceDetails_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           if(e.PropertyName == "CurrentMeasurementTechnique")
            {
                RefreshGraphPlotTypes();
            }
        }

        /// <summary>
        /// New lists are built on each call, so the graph type lists end up empty when the
        /// technique is null or has no entry in GraphTypes.
        /// </summary>
        private void RefreshGraphPlotTypes()
        {
            this.LatestData.GraphTypeList = new List<string>();
            this.LatestData.GraphTypeHelpPathList = new List<string>();

            if ((this.SequenceDetails.CurrentMeasurementTechnique != null) && this.GraphTypes.ContainsKey(this.SequenceDetails.CurrentMeasurementTechnique))
            {
                foreach (string graphType in this.GraphTypes[this.SequenceDetails.CurrentMeasurementTechnique])
                {
                   this.LatestData.GraphTypeList.Add(graphType);
                }

                // Looked up with the same key as GraphTypes, so the help paths stay index-aligned
                // with the graph type names.
                foreach (string graphHelpPath in this.GraphTypesHelpPath[this.SequenceDetails.CurrentMeasurementTechnique])
                {
                    this.LatestData.GraphTypeHelpPathList.Add(graphHelpPath);
                }
            }
        }
    }
}
