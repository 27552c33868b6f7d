/*
 * Exposes a measurement sequence model to the screen. Toolbox groups are built from the model's
 * toolbox controls, and the sequence is mirrored as tool view models in CurrentSequenceTools,
 * which every edit keeps in the same order as the model's CurrentSequence. Dropping, rearranging,
 * deleting, the one-level undo and resetting each change both lists. Most of them then re-evaluate
 * the model and push the resulting status and message into the dashboard's shared Feedback. The
 * commands are wired in the constructor, and their CanExecute predicates block deleting locked
 * tools and allow undo only while a deletion is remembered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SensorExpertGUI.DragAndDropBehavior;
using SensorExpertGUI.ViewModel.Commands;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel;
using SensorExpertModel.Tools;
using Utilities;
using Utilities.Feedback;

namespace SensorExpertGUI.ViewModel
{
    public class MeasurementSequenceViewModel : PropertyChangeNotifierBase, IDropTarget
    {
        /// <summary>
        /// The model being edited; its CurrentSequence list is changed in step with currentsequence
        /// so both hold the same tools in the same order.
        /// </summary>
        MeasurementSequence sequence;
        ToolViewModel selectedTool;
        /// <summary>
        /// Backing list for CurrentSequenceTools; Drop and Rearrange edit it directly and then
        /// reassign it through the property to raise the change notification.
        /// </summary>
        ObservableCollection<ToolViewModel> currentsequence;
        RegisterMapViewModel currentRegister;

        public MeasurementSequenceViewModel(MeasurementSequence sequence) //Measurement sequenceView
        {
            // Stays null unless a sequence entry's ToolName equals the model's current measurement
            // technique.
            ToolViewModel toolToSelect = null;

            this.sequence = sequence;
            ToolGroups = new List<ToolGroupViewModel>();
            CurrentSequenceTools = new ObservableCollection<ToolViewModel>();

            // One toolbox group view model per model group, kept in the model's order.
            foreach (ToolGroup tg in sequence.CurrentToolBoxControls)
            {
                ToolGroups.Add(new ToolGroupViewModel(tg));
            }

            foreach (IToolControl tool in sequence.CurrentSequence)
            {
                ToolViewModel toolViewModel = ToolViewModelTypeFinder.GetToolType(tool);
                CurrentSequenceTools.Add(toolViewModel);
                if (toolToSelect == null && (this.sequence.CurrentMeasurementTechnique != null) && (toolViewModel.ToolName == this.sequence.CurrentMeasurementTechnique))
                {
                    toolToSelect = toolViewModel;
                }
            }

            // Falls back to the first entry, so CurrentSequence must hold at least one tool;
            // indexing an empty collection throws ArgumentOutOfRangeException.
            if (toolToSelect == null)
            {
                toolToSelect = CurrentSequenceTools[0];
            }

            SelectedTool = toolToSelect;
            this.SequenceStatus = FeedBackType.Ready;         
                   
            // Each command pairs an action with its CanExecute predicate; the delete and select
            // predicates receive the bound tool as the command parameter.
            UndoDeleteCommand = new BindingCommand(this.UndoDeleteTool, this.CanUndoDelete);
            DeleteCommand = new BindingCommand(this.DeleteTool, this.CanDelete);
            SelectedToolCommand = new BindingCommand(this.SelectedToolBind, this.CanSelectTool);
            ResetCommand = new BindingCommand(this.LoadDefaultSequence, this.CanReset);
            ResetSelectedToolValuesCommand = new BindingCommand(this.ResetSubToolValues, this.CanResetSubToolValues);
        }

        /// <summary>
        /// Builds a new model from the other view model's model, passing copyValue through, then
        /// runs the full constructor so the copy gets its own tool view models and commands.
        /// </summary>
        public MeasurementSequenceViewModel(MeasurementSequenceViewModel mtvm,bool copyValue = false) : this(new MeasurementSequence(mtvm.sequence,copyValue))
        { }

        public MeasurementSequence Sequence
        {
            get { return sequence; }
            set { this.sequence = value; }
        }

        public ToolViewModel SelectedTool
        {
            get { return selectedTool; }
            set
            { // This is how the GUI updates what tool is currently selected
                selectedTool = value;
                this.RaisePropertyChanged("SelectedTool");
            }
        }

        public string DefaultHelpPath
        {
            get { return this.sequence.DefaultToolHelpPath; }
        }

        public List<ToolGroupViewModel> ToolGroups { get; set; }

        public ObservableCollection<ToolViewModel> CurrentSequenceTools
        {
            get { return currentsequence; }
            set { this.currentsequence = value; RaisePropertyChanged("CurrentSequenceTools"); }
        }

        /// <summary>
        /// Plain auto-property: assigning it raises no change notification.
        /// </summary>
        public FeedBackType SequenceStatus { get; set; }

        public BindingCommand DeleteCommand { get; set; }

        public BindingCommand UndoDeleteCommand { get; set; }

        public BindingCommand SelectedToolCommand { get; set; }

        public BindingCommand ResetCommand { get; set; }

        public BindingCommand ResetSelectedToolValuesCommand { get; set; }

        public RegisterMapViewModel CurrentRegister
        {
            get { return currentRegister; }
            set
            {
                currentRegister = value;
                this.RaisePropertyChanged("CurrentRegister");
            }
        }

        /// <summary>
        /// Drop casts its payload to this type.
        /// </summary>
        public Type DataType
        {
            get { return typeof(ToolViewModel); }
        }

        /// <summary>
        /// One-level undo buffer: DeleteTool fills it, UndoDeleteTool consumes it and sets it
        /// back to null, and UndoDeleteCommand is enabled only while it is non-null.
        /// </summary>
        private ToolViewModel LastRemovedTool { get; set; }

        /// <summary>
        /// Position in CurrentSequenceTools before removal; the restore inserts there, which throws
        /// ArgumentOutOfRangeException if the list has since shrunk below that index.
        /// </summary>
        private int LastRemovedToolIndex { get; set; }

        /// <summary>
        /// Flattens a sequence into one dictionary: each tool name maps to a list, and each
        /// sub-tool name maps to its display text followed by its unit. Every tool must be a
        /// NormalToolControl and every sub-tool a SubTool, or the casts throw. Tool and sub-tool
        /// names share one key space, so a repeated name makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public Dictionary<string, List<string>> ExtractSubtoolMeasurementParameter(MeasurementSequence measurementParam)
        {
            Dictionary<string, List<string>> subToolParam = new Dictionary<string, List<string>>();
            List<string> subToolValueAndUnit = new List<string>();
            foreach (IToolControl tool in measurementParam.CurrentSequence)
            {
                subToolValueAndUnit = new List<string>();
                subToolValueAndUnit.Add(string.Empty);
                subToolParam.Add(tool.ToolName, subToolValueAndUnit);
                foreach (ISubTool subTool in ((NormalToolControl)tool).SubTools)
                {
                    subToolValueAndUnit = new List<string>();
                    switch (((SubTool)subTool).ToolControl.ControlType)
                    {
                        // Select controls store a number that is matched against ValidValues
                        // within 0.001 and shown as the DisplayValues entry at the same index.
                        // Example: ControlValue 2.0005 with ValidValues [1, 2, 4] matches index 1
                        // because the difference is 0.0005; no match leaves "Undefined".
                        case "select":
                            float controlValue = (float)((SubTool)subTool).ToolControl.ControlValue;
                            int i = 0;
                            string displayValue = "Undefined";
                            for (i = 0; i < ((SubTool)subTool).ToolControl.ValidValues.Count; i++)
                            {
                                if (Math.Abs(((SubTool)subTool).ToolControl.ValidValues[i] - controlValue) < 0.001)
                                {
                                    displayValue = ((SubTool)subTool).ToolControl.DisplayValues[i].ToString();
                                    break;
                                }
                            }
                            subToolValueAndUnit.Add(displayValue);
                            subToolValueAndUnit.Add(((SubTool)subTool).SubToolUnit);
                            subToolParam.Add(subTool.SubToolName, subToolValueAndUnit);
                            break;
                        // These control types show the raw ControlValue text.
                        case "value":
                        case "toggle":
                        case "label":
                        case "slider":
                            subToolValueAndUnit.Add(((SubTool)subTool).ToolControl.ControlValue.ToString());
                            subToolValueAndUnit.Add(((SubTool)subTool).SubToolUnit);
                            subToolParam.Add(subTool.SubToolName, subToolValueAndUnit);
                            break;
                        // Custom and unrecognised control types abort the whole extraction with an
                        // exception.
                        case "custom":
                            throw new Exception("Not Support");
                        default:
                            throw new Exception("Not Support");
                    }
                }
            }
            return subToolParam;
        }

        /// <summary>
        /// A fresh tool control is requested from the model's toolbox by the dropped item's name
        /// and wrapped in a new view model, so the toolbox entry itself is never placed in the
        /// sequence.
        /// </summary>
        void IDropTarget.Drop(object data, int index)
        {
            var tvm = (ToolViewModel)data;
            ToolViewModel newvm = ToolViewModelTypeFinder.GetToolType(sequence.GetNewToolRegisterMapFromToolBox(tvm.ToolName, false));
            // Index -1 means append at the end; otherwise the new tool goes to that position in
            // both lists.
            if (index == -1)
            {
                currentsequence.Add(newvm);
                sequence.CurrentSequence.Add(newvm.Tool);
            }
            else
            {
                currentsequence.Insert(index, newvm);
                sequence.CurrentSequence.Insert(index, newvm.Tool);
            }
            sequence.VerifyTechnique(newvm.Tool.ToolName);
            CurrentSequenceTools = currentsequence;
            SelectedTool = newvm;

            // Evaluate returns a key/value pair: the key must be the exact name of a FeedBackType
            // member or Enum.Parse throws, and the value is the message shown in the dashboard
            // feedback.
            var SequenceEvaluateResult = Sequence.Evaluate();
            SequenceStatus = (FeedBackType)Enum.Parse(typeof(FeedBackType), SequenceEvaluateResult.Key);
            MeasurementDashboardViewModel.Feedback.SetFeedback(SequenceStatus, SequenceEvaluateResult.Value);
        }

        /// <summary>
        /// Moves the currently selected tool, not the dragged data. The tool is removed from both
        /// lists and reinserted, so a non-negative index counts positions after the removal, and -1
        /// moves it to the end.
        /// </summary>
        void IDropTarget.Rearrange(object data, int index)
        {
            ToolViewModel movedTool = SelectedTool;
            IToolControl movedToolControl = SelectedTool.Tool;
            if (index == -1)
            {
                movedTool = SelectedTool;
                currentsequence.Remove(SelectedTool);
                sequence.CurrentSequence.Remove(movedToolControl);
                currentsequence.Add(movedTool);
                sequence.CurrentSequence.Add(movedToolControl);
            }
            else
            {
                movedTool = SelectedTool;
                currentsequence.Remove(SelectedTool);
                sequence.CurrentSequence.Remove(movedToolControl);
                currentsequence.Insert(index, movedTool);
                sequence.CurrentSequence.Insert(index, movedToolControl);
            }
            // Reassigning the same collection raises the CurrentSequenceTools notification.
            CurrentSequenceTools = currentsequence;
            SelectedTool = movedTool;

            var SequenceEvaluateResult = Sequence.Evaluate();
            SequenceStatus = (FeedBackType)Enum.Parse(typeof(FeedBackType), SequenceEvaluateResult.Key);
            MeasurementDashboardViewModel.Feedback.SetFeedback(SequenceStatus, SequenceEvaluateResult.Value);
        }

        private bool CanSelectTool(object obj)
        {
            return obj != null;
        }

        private void SelectedToolBind(object obj)
        {
            // The parameter must be a ToolViewModel; CanSelectTool only rules out null.
            SelectedTool = (ToolViewModel)obj;
        }

        private bool CanUndoDelete(object obj)
        {
            return LastRemovedTool != null;
        }

        /// <summary>
        /// Restores the last deleted tool into both lists at its old index and recomputes the
        /// current technique before evaluating.
        /// </summary>
        private void UndoDeleteTool(object obj)
        {
            CurrentSequenceTools.Insert(LastRemovedToolIndex, LastRemovedTool);
            sequence.CurrentSequence.Insert(LastRemovedToolIndex, LastRemovedTool.Tool);
            sequence.FindCurrentMeasurementTechnique();
            SequenceStatus = FeedBackType.Ready;
            // The success message is shown first. The evaluation result replaces it only when the
            // shared feedback type is Ready or the evaluation message is non-empty.
            MeasurementDashboardViewModel.Feedback.SetFeedback
                (SequenceStatus, "Restored the tool '" + LastRemovedTool.ToolName + "' successfully", 5000);

            var res = Sequence.Evaluate();
            SequenceStatus = (FeedBackType)Enum.Parse(typeof(FeedBackType), res.Key);

            if ((MeasurementDashboardViewModel.Feedback.FeedbackType == FeedBackType.Ready) || (res.Value != string.Empty))
            {
                MeasurementDashboardViewModel.Feedback.SetFeedback(SequenceStatus, res.Value);
            }

            // Clearing the buffer disables UndoDeleteCommand, so each deletion can be restored
            // once.
            LastRemovedTool = null;
        }

        /// <summary>
        /// Locked tools cannot be deleted, and a null parameter also disables the command.
        /// </summary>
        private bool CanDelete(object obj)
        {
            if (obj != null)
            {
                return ! ((ToolViewModel)obj).IsLocked;
            }
            return false;
        }

        private void DeleteTool(object obj)
        {
            // The index is read before removal so UndoDeleteTool can reinsert at the same slot.
            LastRemovedTool = (ToolViewModel)obj;
            LastRemovedToolIndex = CurrentSequenceTools.IndexOf(LastRemovedTool);
            CurrentSequenceTools.Remove(LastRemovedTool);
            sequence.CurrentSequence.Remove(LastRemovedTool.Tool);
            sequence.FindCurrentMeasurementTechnique();
            SequenceStatus = FeedBackType.Ready;
            MeasurementDashboardViewModel.Feedback.SetFeedback
                (SequenceStatus, "Deleted the tool '" + LastRemovedTool.ToolName + "' successfully", 30000);

            // When the shared feedback is Ready or evaluation reports a message, the evaluation
            // result replaces the deletion message and names the removed tool as the one to
            // undelete; otherwise SequenceStatus stays Ready.
            var res = Sequence.Evaluate();

            if ((MeasurementDashboardViewModel.Feedback.FeedbackType == FeedBackType.Ready) || (res.Value != string.Empty))
            {
                SequenceStatus = (FeedBackType)Enum.Parse(typeof(FeedBackType), res.Key);
                MeasurementDashboardViewModel.Feedback.SetFeedback
                    (SequenceStatus, res.Value + " Undelete the Deleted tool " + LastRemovedTool.ToolName);
            }
        }

        private bool CanReset(object arg)
        {
            return true;
        }

        /// <summary>
        /// showWarning is the command parameter: null counts as true, and any other value must be a
        /// boxed bool or the cast throws. With the warning, the reset runs only on Yes and only
        /// when the model has a DefaultSequence; without it, the reset always runs.
        /// </summary>
        private void LoadDefaultSequence(object showWarning)
        {
            bool warning = true;
            bool proceed = true;
            if (showWarning != null)
            {
                warning = (bool)showWarning;
            }

            if (warning == true)
            {
                var res = MessageBox.Show("Are you sure? Do you want to reset the sequence?", "Warning"
                    , MessageBoxButton.YesNo);
                if ((res == MessageBoxResult.Yes) && (sequence.DefaultSequence != null))
                {
                    proceed = true;
                }
                else
                {
                    proceed = false;
                }
            }

            if (proceed)
            {
                // The model is reset first and the view models are then rebuilt from its list, so
                // both lists match afterwards.
                sequence.LoadDefaultSequence();

                CurrentSequenceTools.Clear();
                foreach (IToolControl ict in sequence.CurrentSequence)
                {
                    CurrentSequenceTools.Add(ToolViewModelTypeFinder.GetToolType(ict));
                }
                this.Sequence.FindCurrentMeasurementTechnique();
                SequenceStatus = FeedBackType.Ready;
                MeasurementDashboardViewModel.Feedback.SetFeedback
                    (SequenceStatus, "Sequence reset successfully", 5000);
            } 
        }

        private bool CanResetSubToolValues(object arg)
        {
            return true;
        }

        private void ResetSubToolValues(object obj)
        {           
            // Dispatches on the selected tool's runtime type. Subclasses of
            // SwitchMatrixToolViewModel reload their matrix view, NormalToolViewModel instances
            // reset each sub-tool value, and other tool types are left unchanged.
            if (SelectedTool.GetType().IsSubclassOf(typeof(SwitchMatrixToolViewModel)))
            {
                (SelectedTool as SwitchMatrixToolViewModel).ResetSwitchMatrix();
            }

            // Not switch matrix -> Normal Tool.            
            if (SelectedTool is NormalToolViewModel)
            {
                (SelectedTool as NormalToolViewModel).ResetValues();
            }
        }
    }
}
