/*
 * View model of the Filtering tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class FilteringViewModel : NormalToolViewModel
    {
        public FilteringViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
