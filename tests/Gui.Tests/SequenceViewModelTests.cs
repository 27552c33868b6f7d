/*
 * Builds the view model from a hand-made MeasurementSequence that goes through the same two setup
 * calls the model uses. It then checks tool order, the technique selection, resetting values to
 * defaults, and parameter extraction. Every sub-tool starts at ControlValue 5 with DefaultValue 1,
 * so a reset shows as 5 turning into 1.
 */
using System.Collections.Generic;
using System.Linq;
using SensorExpertGUI.ViewModel;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel;
using SensorExpertModel.Tools;
using Xunit;

namespace Gui.Tests
{
    /// <summary>
    /// The work area as the dashboard builds it: a MeasurementSequenceViewModel over the model sequence "Cell On"
    /// (locked), "Amperometry" (Potential), "Filtering" (Gain), with a toolbox of two groups. Drop, Rearrange,
    /// delete and undo report through MeasurementDashboardViewModel.Feedback, a class Mono cannot load (it holds a
    /// WPF Window field), so only the jobs that stay clear of it are run here.
    /// </summary>
    public class SequenceViewModelTests
    {
        /// <summary>
        /// Each call returns new objects, so toolbox entries and sequence entries are never the
        /// same instances. Each named sub-tool gets unit mV, value 5 and default 1.
        /// </summary>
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

        private static MeasurementSequenceViewModel ViewModel()
        {
            // Filtering belongs to the Cell group, yet in the sequence it sits after the
            // technique, so the view model's order has to come from CurrentSequence and not from
            // the groups.
            var cell = new ToolGroup { Name = "Cell", ToolGroupType = ToolGroupType.NormalTool, Tools = new List<IToolControl>
                { Tool<CellOn>("Cell On", "Cell", true), Tool<Filtering>("Filtering", "Cell", false, "Gain") } };
            var techniques = new ToolGroup { Name = "Techniques", ToolGroupType = ToolGroupType.MeasurementTechnique, Tools = new List<IToolControl>
                { Tool<Amperometry>("Amperometry", "Techniques", false, "Potential") } };
            var sequence = new MeasurementSequence
            {
                CurrentToolBoxControls = new List<ToolGroup> { cell, techniques },
                CurrentSequence = new List<IToolControl> { Tool<CellOn>("Cell On", "Cell", true),
                    Tool<Amperometry>("Amperometry", "Techniques", false, "Potential"), Tool<Filtering>("Filtering", "Cell", false, "Gain") }
            };
            // The technique list is filled first and the current technique is found from it. The
            // view model built after these calls is expected to select Amperometry.
            sequence.PopulateMeasurementTechniques();
            sequence.FindCurrentMeasurementTechnique();
            return new MeasurementSequenceViewModel(sequence);
        }

        [Fact]
        public void BuildsEveryToolInModelOrderAndSelectsTheTechnique()
        {
            var vm = ViewModel();

            Assert.Equal(new[] { "Cell On", "Amperometry", "Filtering" }, vm.CurrentSequenceTools.Select(t => t.ToolName));
            // The view models wrap the model's own tool objects, in the model's order.
            Assert.Equal(vm.Sequence.CurrentSequence, vm.CurrentSequenceTools.Select(t => t.Tool));
            Assert.IsType<AmperometricDetectionTechniqueViewModel>(vm.SelectedTool);
            Assert.Equal(new[] { "Cell", "Techniques" }, vm.ToolGroups.Select(g => g.ToolGroupName));
        }

        [Fact]
        public void ResetSelectedToolValuesRestoresTheDefaults()
        {
            var vm = ViewModel();
            // Index 1 is Amperometry, whose only sub-tool, Potential, holds 5.
            vm.SelectedTool = vm.CurrentSequenceTools[1];

            vm.ResetSelectedToolValuesCommand.Execute(null);

            // Only the selected tool is reset: Potential goes from 5 to its default 1, while
            // Filtering's Gain at index 2 keeps 5.
            Assert.Equal(1, ((SubTool)((NormalToolControl)vm.SelectedTool.Tool).SubTools[0]).ToolControl.ControlValue);
            Assert.Equal(5, ((SubTool)((NormalToolControl)vm.CurrentSequenceTools[2].Tool).SubTools[0]).ToolControl.ControlValue);
        }

        /// <summary>
        /// A Cell On whose sub-tool list is unset (null): resetting it leaves everything as it was.
        /// </summary>
        [Fact]
        public void ResetSelectedToolValuesPassesOverAToolWithoutSubTools()
        {
            var vm = ViewModel();
            // The selected view model is not one of CurrentSequenceTools, and its SubTools is
            // null.
            vm.SelectedTool = new CellOnViewModel(new CellOn { ToolName = "Cell On", ToolGroupName = "Cell", IsLocked = true, ToolStatus = "Enabled" });

            vm.ResetSelectedToolValuesCommand.Execute(null);

            // The command neither throws on the null list nor touches the sequence tools:
            // Amperometry's Potential still holds 5.
            Assert.Equal(5, ((SubTool)((NormalToolControl)vm.CurrentSequenceTools[1].Tool).SubTools[0]).ToolControl.ControlValue);
        }

        [Fact]
        public void ExtractedParametersGiveEachToolItsOwnEntry()
        {
            var vm = ViewModel();

            var parameters = vm.ExtractSubtoolMeasurementParameter(vm.Sequence);

            // Each tool name is followed by its own sub-tool names, in sequence order. Cell On has
            // no sub-tools, so it appears alone.
            Assert.Equal(new[] { "Cell On", "Amperometry", "Potential", "Filtering", "Gain" }, parameters.Keys);
            // A tool's entry is a single empty string, while a sub-tool's entry holds its value
            // and then its unit, here "5" and "mV".
            Assert.Equal(new[] { "" }, parameters["Filtering"]);
            Assert.Equal(new[] { "5", "mV" }, parameters["Potential"]);
            Assert.Equal(new[] { "5", "mV" }, parameters["Gain"]);
        }
    }
}
