/*
 * View model of the Switch Matrix tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class SwitchMatrixViewModel : NormalToolViewModel
    {
        public SwitchMatrixViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
