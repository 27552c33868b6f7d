/*
 * View model of the Amperometric Detection tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class AmperometricDetectionTechniqueViewModel : NormalToolViewModel
    {
        public AmperometricDetectionTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
