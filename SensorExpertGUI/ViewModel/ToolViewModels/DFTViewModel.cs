/*
 * View model of the DFT tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class DFTViewModel : NormalToolViewModel
    {
        public DFTViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
