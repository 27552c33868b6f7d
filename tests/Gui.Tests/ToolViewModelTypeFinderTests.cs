/*
 * For each ToolType member name, creates the model class of the same name in
 * SensorExpertModel.Tools by reflection. It gives that object an empty sub-tool list, or one 8-bit
 * register for MMRRegister, then passes it through ToolViewModelTypeFinder.GetToolType. Finally it
 * checks the view model's type and that the view model wraps that same object.
 */
using System;
using System.Collections.Generic;
using SensorExpertGUI.ViewModel;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel.RegisterMapDetails;
using SensorExpertModel.Tools;
using Xunit;

namespace Gui.Tests
{
    public class ToolViewModelTypeFinderTests
    {
        /// <summary>
        /// Every model tool class (one per ToolType member) gets its view model, as the toolbox and work area build them.
        /// </summary>
        [Fact]
        public void EveryToolTypeGetsItsViewModel()
        {
            // These member names map to view models whose names do not follow the patterns tried
            // at 466.
            var special = new Dictionary<string, Type>
            {
                { "Amperometry", typeof(AmperometricDetectionTechniqueViewModel) },
                { "ChronoAmperometry", typeof(ChronoAmperometricDetectionTechniqueViewModel) },
                { "MMRRegister", typeof(MMRRegisterViewModel) },
                { "HighBandwidth", typeof(HighBandwidthViewModel) },
                { "LowBandwidth", typeof(LowBandwidthViewModel) },
            };
            foreach (string member in Enum.GetNames(typeof(ToolType)))
            {
                // Passing true makes GetType throw, so a ToolType member with no matching model
                // class fails the test at once instead of giving null.
                var tool = (IToolControl)Activator.CreateInstance(typeof(ToolType).Assembly.GetType("SensorExpertModel.Tools." + member, true));
                tool.ToolName = member;
                if (tool is NormalToolControl normal)
                {
                    normal.SubTools = new List<ISubTool>();
                }
                if (tool is MMRRegister mmr)
                {
                    mmr.RegisterList = new List<RegisterMap> { new RegisterMap { Fields = new List<Field>(), RegisterSize = 8 } };
                }

                ToolViewModel vm = ToolViewModelTypeFinder.GetToolType(tool);

                Type expected;
                if (!special.TryGetValue(member, out expected))
                {
                    // For any other member the test tries member + "TechniqueViewModel" first,
                    // then member + "ViewModel". The second lookup throws if neither class exists.
                    expected = typeof(ToolViewModel).Assembly.GetType("SensorExpertGUI.ViewModel.ToolViewModels." + member + "TechniqueViewModel")
                        ?? typeof(ToolViewModel).Assembly.GetType("SensorExpertGUI.ViewModel.ToolViewModels." + member + "ViewModel", true);
                }
                Assert.IsType(expected, vm);
                Assert.Same(tool, vm.Tool);
            }
        }
    }
}
