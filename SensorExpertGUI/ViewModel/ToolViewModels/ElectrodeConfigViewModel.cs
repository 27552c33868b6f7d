/*
 * View model of the Electrode Config tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ElectrodeConfigViewModel : NormalToolViewModel
    {
        public ElectrodeConfigViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
