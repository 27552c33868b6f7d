/*
 * Code-behind for the checkpoint screen, whose cancel button flags the checkpoint view model and
 * then leaves edit mode.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using SensorExpertGUI.ViewModel.Checkpoint;

    /// <summary>
    /// Interaction logic for CheckPointView.xaml
    /// </summary>
    public partial class CheckPointView : UserControl
    {
        public CheckPointView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets CancelIntended before unchecking EditButton. It requires DataContext to be a
        /// CheckpointViewModel, because otherwise the as-cast yields null and the assignment
        /// throws.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as CheckpointViewModel).CancelIntended = true;
            EditButton.IsChecked = false;
        }
    }
}
