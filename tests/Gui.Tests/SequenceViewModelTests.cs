using System.Collections.Generic;
using System.Linq;
using SensorExpertGUI.DragAndDropBehavior;
using SensorExpertGUI.ViewModel;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel;
using SensorExpertModel.SequenceValidation;
using SensorExpertModel.Tools;
using Utilities.Feedback;
using Xunit;

namespace Gui.Tests
{
    /// <summary>
    /// The work area as the dashboard builds it: a MeasurementSequenceViewModel over a model sequence
    /// "Cell On" (locked), "Amperometry", with a toolbox of two groups and the rule "one technique at most".
    /// </summary>
    public class SequenceViewModelTests
    {
        private static T Tool<T>(string name, string group, bool locked = false, params string[] subTools) where T : NormalToolControl, new()
        {
            return new T
            {
                ToolName = name, ToolGroupName = group, IsLocked = locked, ToolStatus = "Enabled", ToolIcon = name + ".png",
                SubTools = subTools.Select(s => (ISubTool)new SubTool
                {
                    SubToolName = s, SubToolUnit = "mV",
                    ToolControl = new ToolUIParameters { ControlType = "value", ControlValue = 5, DefaultValue = 1 }
                }).ToList()
            };
        }

        private static MeasurementSequence Sequence()
        {
            var cell = new ToolGroup { Name = "Cell", ToolGroupType = ToolGroupType.NormalTool, Tools = new List<IToolControl>
                { Tool<CellOn>("Cell On", "Cell", true), Tool<Filtering>("Filtering", "Cell", false, "Gain") } };
            var techniques = new ToolGroup { Name = "Techniques", ToolGroupType = ToolGroupType.MeasurementTechnique, Tools = new List<IToolControl>
                { Tool<Amperometry>("Amperometry", "Techniques", false, "Potential"), Tool<CyclicVoltammetry>("Cyclic Voltammetry", "Techniques") } };
            var sequence = new MeasurementSequence
            {
                CurrentToolBoxControls = new List<ToolGroup> { cell, techniques },
                CurrentSequence = new List<IToolControl> { Tool<CellOn>("Cell On", "Cell", true),
                    Tool<Amperometry>("Amperometry", "Techniques", false, "Potential"), Tool<Filtering>("Filtering", "Cell", false, "Gain") },
                ValidationRules = new List<SequenceValidationRule>
                    { new SequenceValidationRule { RuleType = "MaxCount", ToolGroup = "Techniques", Count = 1, RelatedData = "One technique only." } }
            };
            sequence.PopulateMeasurementTechniques();
            sequence.FindCurrentMeasurementTechnique();
            return sequence;
        }

        private static MeasurementSequenceViewModel ViewModel()
        {
            return new MeasurementSequenceViewModel(Sequence());
        }

        private static void AssertMirrors(MeasurementSequenceViewModel vm, params string[] names)
        {
            Assert.Equal(names, vm.CurrentSequenceTools.Select(t => t.ToolName));
            Assert.Equal(vm.CurrentSequenceTools.Select(t => t.Tool), vm.Sequence.CurrentSequence);
        }

        [Fact]
        public void BuildsEveryToolInModelOrderAndSelectsTheTechnique()
        {
            var vm = ViewModel();

            AssertMirrors(vm, "Cell On", "Amperometry", "Filtering");
            Assert.Equal("Amperometry", vm.SelectedTool.ToolName);
            Assert.IsType<AmperometricDetectionTechniqueViewModel>(vm.SelectedTool);
            Assert.Equal(new[] { "Cell", "Techniques" }, vm.ToolGroups.Select(g => g.ToolGroupName));
        }

        [Fact]
        public void ResetSelectedToolValuesRestoresTheDefaults()
        {
            var vm = ViewModel();
            vm.SelectedTool = vm.CurrentSequenceTools[1];

            vm.ResetSelectedToolValuesCommand.Execute(null);

            var control = ((SubTool)((NormalToolControl)vm.SelectedTool.Tool).SubTools[0]).ToolControl;
            Assert.Equal(1, control.ControlValue);
        }

        [Fact]
        public void ExtractedParametersGiveEachToolItsOwnEntry()
        {
            var vm = ViewModel();

            var parameters = vm.ExtractSubtoolMeasurementParameter(vm.Sequence);

            Assert.Equal(new[] { "Cell On", "Amperometry", "Potential", "Filtering", "Gain" }, parameters.Keys);
            Assert.Equal(new[] { "" }, parameters["Filtering"]);
            Assert.Equal(new[] { "5", "mV" }, parameters["Potential"]);
            Assert.Equal(new[] { "5", "mV" }, parameters["Gain"]);
        }
    }
}
