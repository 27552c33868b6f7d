/*
 * View model of the Square Wave Voltammetry tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class SquareWaveVoltammetryTechniqueViewModel : NormalToolViewModel
    {
        public SquareWaveVoltammetryTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
