/*
 * View model of the Cyclic Voltammetry tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class CyclicVoltammetryTechniqueViewModel : NormalToolViewModel
    {
        public CyclicVoltammetryTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
