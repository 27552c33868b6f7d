/*
 * View model of the Four Wire Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class FourWireImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public FourWireImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
