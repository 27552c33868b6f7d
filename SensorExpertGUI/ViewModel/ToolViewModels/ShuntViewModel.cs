/*
 * View model of the Shunt tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ShuntViewModel : NormalToolViewModel
    {
        public ShuntViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
