/*
 * Code-behind for the measurement dashboard. It runs the graph type command when the user picks a
 * graph type, and lets the switch-matrix view take the room of the graph.
 */
using System.Windows;
using System.Windows.Controls;
using SensorExpertGUI.ViewModel;

namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for MeasurementDashboardPage.xaml
    /// </summary>
    public partial class MeasurementDashboardPage : UserControl
    {
        public MeasurementDashboardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the graph row so the tool view gets its room, or shows it again on the next call.
        /// </summary>
        public void ExpandSwitchMatrixTool()
        {
            GraphRow.Height = GraphRow.Height.Value == 0 ? new GridLength(3, GridUnitType.Star) : new GridLength(0);
        }

        /// <summary>
        /// Only a choice made by the user changes the graph type; selection changes caused by a new
        /// graph type list are ignored.
        /// </summary>
        private void GraphType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).IsKeyboardFocusWithin && DataContext is MeasurementDashboardViewModel dashboard
                && dashboard.ChangeGraphTypeCommand.CanExecute(null))
            {
                dashboard.ChangeGraphTypeCommand.Execute(null);
            }
        }
    }
}
