/*
 * Runs the FlowRight storyboard from this control's resources each time the register map receives
 * a non-null data context.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for RegisterMapView.xaml
    /// </summary>
    public partial class RegisterMapView : UserControl
    {
        public RegisterMapView()
        {
            this.InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the context yields null and skips the animation; a missing FlowRight
            // resource makes FindResource throw.
            if (e.NewValue != null)
            {
                ((Storyboard)this.FindResource("FlowRight")).Begin();
            }
        }
    }
}
