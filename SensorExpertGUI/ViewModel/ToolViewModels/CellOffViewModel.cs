/*
 * View model of the Cell Off tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class CellOffViewModel : NormalToolViewModel
    {
        public CellOffViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
