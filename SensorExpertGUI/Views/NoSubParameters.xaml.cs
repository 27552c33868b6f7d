/*
 * Code-behind for a XAML user control that replays its FlowRight storyboard whenever a non-null
 * data context is assigned.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace SensorExpertGUI.Views
{
    public partial class NoSubParameters
    {
        public NoSubParameters()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the context to null plays nothing.
            if (e.NewValue != null)
            {
                ((Storyboard)FindResource("FlowRight")).Begin();
            }
        }
    }
}
