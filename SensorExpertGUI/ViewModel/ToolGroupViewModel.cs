using System.Collections.Generic;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel
{
    /// <summary>
    /// Wraps a toolbox group model as its name plus one tool view model per tool, created through
    /// ToolViewModelTypeFinder in the group's order.
    /// </summary>
    public class ToolGroupViewModel
    {
        public ToolGroupViewModel(ToolGroup toolgroup)
        {
            ToolGroupName = toolgroup.Name;
            Tools = new List<ToolViewModel>();
            foreach (IToolControl tool in toolgroup.Tools)
            {
                Tools.Add(ToolViewModelTypeFinder.GetToolType(tool));
            }
        }

        public string ToolGroupName { get; set; }
        public List<ToolViewModel> Tools { get; set; }
    }
}
