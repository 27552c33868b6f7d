/*
 * Code-behind for the about window: shows the application name and the version of this program.
 */
using System.Reflection;
using System.Windows;
using SensorExpertGUI.Properties;

namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            applicationName.Text = Settings.Default.ApplicationName;
            version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
