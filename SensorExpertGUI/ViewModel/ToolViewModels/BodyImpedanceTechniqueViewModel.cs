/*
 * View model of the Body Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class BodyImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public BodyImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
