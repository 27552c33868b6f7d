/*
 * View model of the Cell On tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class CellOnViewModel : NormalToolViewModel
    {
        public CellOnViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
