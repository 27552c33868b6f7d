/*
 * Picks a display template for a tool view model by whether it has any sub-tools, fetching the
 * template from the container element's resources. Items that are not tool view models, or a
 * container that is not a FrameworkElement, get null.
 */
using System.Windows;
using System.Windows.Controls;
using SensorExpertGUI.ViewModel;
using SensorExpertGUI.ViewModel.ToolViewModels;

namespace SensorExpertGUI.Reusables
{
    public class NoToolViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement elemnt = container as FrameworkElement;

            if (elemnt != null && item != null && item is ToolViewModel)
            {
                NormalToolViewModel vm = item as NormalToolViewModel; 
                    
                    // NoSubToolView is chosen only when both the ungrouped and the grouped
                    // sub-tool lists report zero capacity; any allocated space in either list
                    // selects NoSubParameters.
                    if (vm.NonGroupSubToolList.Capacity == 0 && vm.GroupSubToolList.Capacity == 0)
                    {
                        return elemnt.FindResource("NoSubToolView") as DataTemplate;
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
