/*
 * View model of the Attenuation tool.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class AttenuationViewModel : NormalToolViewModel
    {
        public AttenuationViewModel(IToolControl tool) : base(tool)
        {
        }
    }
}
