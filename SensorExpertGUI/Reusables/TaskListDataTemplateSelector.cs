/*
 * Maps a task-list item to a template by its ControlType. Each handled kind looks up a resource of
 * the matching name from the container.
 */
using System.Windows;
using System.Windows.Controls;
using SensorExpertGUI.Reusables;
using SensorExpertGUI.ViewModel;

namespace SensorExpertGUI.Reusables
{
    public class TaskListDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement elemnt = container as FrameworkElement;

            if (elemnt != null && item != null && item is Controls)
            {
                // The custom kind has no case. Those items fall through to null, as do items that
                // are not Controls and containers that are not FrameworkElements.
                switch ((item as Controls).ControlType)
                {
                    case ControlType.select:
                        // FindResource searches from the container up through its ancestors and
                        // the application resources, and it throws if the key is not found.
                        return elemnt.FindResource("Select") as DataTemplate;

                    case ControlType.slider:
                        return elemnt.FindResource("Slider") as DataTemplate;

                    case ControlType.toggle:
                        return elemnt.FindResource("Toggle") as DataTemplate;

                    case ControlType.value:
                        return elemnt.FindResource("Value") as DataTemplate;

                    case ControlType.label:
                        return elemnt.FindResource("Label") as DataTemplate;
                }
            }
          
            return null;
        }
    }
}
