/*
 * View model of the Electrodermal Activity tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ElectrodermalActivityTechniqueViewModel : NormalToolViewModel
    {
        public ElectrodermalActivityTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
