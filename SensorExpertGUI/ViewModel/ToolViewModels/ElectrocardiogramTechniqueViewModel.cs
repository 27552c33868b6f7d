/*
 * View model of the Electrocardiogram tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ElectrocardiogramTechniqueViewModel : NormalToolViewModel
    {
        public ElectrocardiogramTechniqueViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
