/*
 * Control kinds that TaskListDataTemplateSelector maps to templates; custom has none there.
 */
namespace SensorExpertGUI.ViewModel
{
    public enum ControlType
    {
        select,
        toggle,
        slider,
        value,
        custom,
        label
    }
}
