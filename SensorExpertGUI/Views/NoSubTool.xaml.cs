/*
 * Plays the FlowRight storyboard from this control's resources each time a non-null data context
 * is assigned.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for NoSubTool.xaml
    /// </summary>
    public partial class NoSubTool : UserControl
    {
        public NoSubTool()
        {
            this.InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null new value means the context was cleared, so no animation runs. FindResource
            // throws if FlowRight is absent.
            if (e.NewValue != null)
            {
                ((Storyboard)this.FindResource("FlowRight")).Begin();
            }
        }
    }
}
