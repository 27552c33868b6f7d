/*
 * View model of the Battery Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class BatteryImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public BatteryImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
