/*
 * View model of the High Bandwidth switch-matrix tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class HighBandwidthViewModel : SwitchMatrixToolViewModel
    {
        public HighBandwidthViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
