/*
 * Plays the FlowRight storyboard each time a non-null data context is set, so the container
 * animates in; clearing the context plays nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for SubToolContainer.xaml
    /// </summary>
    public partial class SubToolContainer : UserControl
    {
    

        public SubToolContainer()
        {
            this.InitializeComponent();


        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // FindResource searches this control's resources and then its ancestors'
                // resources, and throws if none is named FlowRight.
                ((Storyboard)this.FindResource("FlowRight")).Begin();
            }
        }
    }
}
