/*
 * Code-behind for the main window: it takes its title from the settings and runs the dashboard's
 * window-loaded and window-closing commands.
 */
using System.ComponentModel;
using System.Windows;
using SensorExpertGUI.Properties;
using SensorExpertGUI.ViewModel;

namespace SensorExpertGUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Title = Settings.Default.ApplicationName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as MeasurementDashboardViewModel)?.WindowLoadedCommand.Execute(null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            (DataContext as MeasurementDashboardViewModel)?.WindowClosingCommand.Execute(null);
        }
    }
}
