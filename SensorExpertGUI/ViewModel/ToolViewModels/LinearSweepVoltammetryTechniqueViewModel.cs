/*
 * View model of the Linear Sweep Voltammetry tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class LinearSweepVoltammetryTechniqueViewModel : NormalToolViewModel
    {
        public LinearSweepVoltammetryTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
