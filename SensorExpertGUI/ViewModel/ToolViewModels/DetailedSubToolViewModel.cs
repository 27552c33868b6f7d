/*
 * Presents one sub-tool of a normal tool: its name, unit, help page and value control.
 */
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class DetailedSubToolViewModel
    {
        public DetailedSubToolViewModel(ISubTool subTool)
        {
            SubTool = subTool;
            SubToolControl = new Controls(((SubTool)subTool).ToolControl);
        }

        public ISubTool SubTool { get; }

        public string SubToolName => SubTool.SubToolName;

        public string SubToolUnit => SubTool.SubToolUnit;

        public string SubToolHelpPath => SubTool.SubToolHelpPath;

        public Controls SubToolControl { get; }
    }
}
