/*
 * Code-behind for a XAML user control that plays its FlowRight animation each time it receives a
 * new data context.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace SensorExpertGUI.Views
{
    public partial class NonGroupSubToolContainer
    {
        public NonGroupSubToolContainer()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the context is cleared to null, the animation is skipped.
            if (e.NewValue != null)
            {
                ((Storyboard)FindResource("FlowRight")).Begin();
            }
        }
    }
}
