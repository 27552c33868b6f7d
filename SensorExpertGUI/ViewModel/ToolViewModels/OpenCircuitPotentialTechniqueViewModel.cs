/*
 * View model of the Open Circuit Potential tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class OpenCircuitPotentialTechniqueViewModel : NormalToolViewModel
    {
        public OpenCircuitPotentialTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
