/*
 * View model of the Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public ImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
