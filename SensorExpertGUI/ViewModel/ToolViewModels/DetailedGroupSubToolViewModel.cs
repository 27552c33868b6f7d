/*
 * A named group of sub-tools shown in an expander, expanded unless Collapse was called.
 */
using System.Collections.Generic;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class DetailedGroupSubToolViewModel
    {
        public DetailedGroupSubToolViewModel(string groupName)
        {
            GroupName = groupName;
            SubToolList = new List<DetailedSubToolViewModel>();
            IsExpanded = true;
        }

        public string GroupName { get; }

        public List<DetailedSubToolViewModel> SubToolList { get; }

        public bool IsExpanded { get; set; }

        public void Collapse()
        {
            IsExpanded = false;
        }
    }
}
