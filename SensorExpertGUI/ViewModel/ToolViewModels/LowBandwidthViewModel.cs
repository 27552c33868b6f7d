/*
 * View model of the Low Bandwidth switch-matrix tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class LowBandwidthViewModel : SwitchMatrixToolViewModel
    {
        public LowBandwidthViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
