/*
 * View model of the Bio Impedance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class BioImpedanceTechniqueViewModel : NormalToolViewModel
    {
        public BioImpedanceTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
