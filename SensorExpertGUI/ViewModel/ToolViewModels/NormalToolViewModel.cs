/*
 * Splits a normal tool's sub-tools into ungrouped entries and named groups for display, and can
 * reset every sub-tool value. The tool must be a NormalToolControl; when its SubTools is null,
 * both lists stay null.
 */
using System.Collections.Generic;
using System.Linq;
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class NormalToolViewModel : ToolViewModel
    {
        public NormalToolViewModel(IToolControl tool) : base (tool)
        {
            if ((tool as NormalToolControl).SubTools != null)
            {
                // Distinct group names are kept in order of first appearance, which sets the
                // display order of the groups.
                List<string> tempSubToolGroup = ((tool as NormalToolControl).SubTools).Select(x => x.SubToolGroupName).Distinct().ToList();
                NonGroupSubToolList = new List<DetailedSubToolViewModel>();
                GroupSubToolList = new List<DetailedGroupSubToolViewModel>();
                foreach (string ts in tempSubToolGroup)
                {
                    // Null or empty group names go to the ungrouped list; the equality check means
                    // a sub-tool with a null name and one with an empty name are each added
                    // exactly once.
                    if (string.IsNullOrEmpty(ts))
                    {
                        foreach (ISubTool subTool in (tool as NormalToolControl).SubTools)
                        {
                            if (subTool.SubToolGroupName == ts)
                            {
                                NonGroupSubToolList.Add(new DetailedSubToolViewModel(subTool));
                            }
                        }
                    }
                    else
                    {
                        DetailedGroupSubToolViewModel tempSubToolGroupViewModel
                            = new DetailedGroupSubToolViewModel(ts);
                        foreach (ISubTool s in (tool as NormalToolControl).SubTools)
                        {
                            if (s.SubToolGroupName == ts)
                            {
                                // A group collapses if any of its members carries a state
                                // containing "collapsed".
                                if (!string.IsNullOrEmpty(s.SubToolGroupState) && s.SubToolGroupState.Contains("collapsed"))
                                {
                                    tempSubToolGroupViewModel.Collapse();
                                }
                                tempSubToolGroupViewModel.SubToolList.Add(new DetailedSubToolViewModel(s));
                            }
                        }
                        GroupSubToolList.Add(tempSubToolGroupViewModel);
                    }
                }
            }
        }

        public List<DetailedGroupSubToolViewModel> GroupSubToolList { get; set; }

        public List<DetailedSubToolViewModel> NonGroupSubToolList { get; set; }

        /// <summary>
        /// Resets every sub-tool control in both lists, grouped ones first; a tool without
        /// sub-tools has nothing to reset.
        /// </summary>
        public void ResetValues()
        {
            if (GroupSubToolList == null)
            {
                return;
            }

            foreach (DetailedGroupSubToolViewModel ts in GroupSubToolList)
            {
                foreach (DetailedSubToolViewModel st in ts.SubToolList)
                {
                    st.SubToolControl.ResetValue();
                }
            }

            foreach (DetailedSubToolViewModel st in NonGroupSubToolList)
            {
                st.SubToolControl.ResetValue();
            }
        }
    }
}
