/*
 * Chooses the template for a tool's content area. Register-map tools are handled first, then
 * switch-matrix tools. Any other tool is assumed to be a NormalToolViewModel and is judged only by
 * its grouped sub-tool lists. The ungrouped list plays no part here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SensorExpertGUI.ViewModel;
using SensorExpertGUI.ViewModel.ToolViewModels;

namespace SensorExpertGUI.Reusables
{
    public class ToolViewTemplateSelector : DataTemplateSelector
    //This class selects the appropriate template to diplay the contents of a TOOL
    //It selects one of 4 outcomes as of now : RegisterMapView , SwitchMatrixContainer , SubToolContainer , NoSubParameters
    //Main Tools holds a collection of sub tools WHICH can be a collection of segregated(grouped) or non segregated(list) sub tools. Therefore , depending on whether sub tools are available and even if sub tools are available are they segretated or non segregated as properties of an object, the appropriate display needs to be selected.     
    //Switch Matrix needs an individual display as it is not like MPPs and IMTools
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement elemnt = container as FrameworkElement;

            if (elemnt != null && item != null && item is ToolViewModel)
            {
                // This is an exact type match, so a class derived from MMRRegisterViewModel does
                // not get the register map.
                if (item.GetType() == typeof(MMRRegisterViewModel))
                {
                    return elemnt.FindResource("RegisterMapView") as DataTemplate;
                }

                // IsSubclassOf is false for SwitchMatrixToolViewModel itself, so only types
                // derived from it reach the switch-matrix template.
                if (item.GetType().IsSubclassOf(typeof(SwitchMatrixToolViewModel)))
                {
                    return elemnt.FindResource("SwitchMatrixContainer") as DataTemplate;
                }

                // Flattens each group to its sub-tool list. With no groups the result is empty and
                // NoSubParameters is chosen.
                List<List<DetailedSubToolViewModel>> nestedSubToolList = (item as NormalToolViewModel).GroupSubToolList.Select(x => x.SubToolList).ToList();

                if (nestedSubToolList.Count != 0)
                {
                    // Both branches return, so only the first group decides. If the first group's
                    // list has capacity 0, the result is NoSubParameters even when a later group
                    // holds sub-tools.
                    foreach (List<DetailedSubToolViewModel> subtoollist in nestedSubToolList)
                    {
                        if (subtoollist.Capacity != 0)
                            return elemnt.FindResource("SubToolContainer") as DataTemplate;
                        else
                            return elemnt.FindResource("NoSubParameters") as DataTemplate;
                    }
                }
               
                else 
                {
                    return elemnt.FindResource("NoSubParameters") as DataTemplate;
                }
            }
          
            return null;
        }
    }
}
