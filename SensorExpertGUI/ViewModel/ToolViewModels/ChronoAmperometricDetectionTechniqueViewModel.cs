/*
 * View model of the Chrono Amperometric Detection tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ChronoAmperometricDetectionTechniqueViewModel : NormalToolViewModel
    {
        public ChronoAmperometricDetectionTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
