/*
 * View model of the Three Wire Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ThreeWireImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public ThreeWireImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
