/*
 * View model of the Resistance tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ResistanceViewModel : NormalToolViewModel
    {
        public ResistanceViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
