/*
 * Handles the menu strip: it opens the about window, shuts down the application, and keeps the
 * update-check checkbox in sync with the persisted user setting.
 */
using System.Windows;
using Telerik.Windows;
using SensorExpertGUI.Properties;

namespace SensorExpertGUI.Views
{
    public partial class MenuStripView
    {
        public MenuStripView()
        {
            InitializeComponent();
            // The checkbox starts from the saved preference, not from the XAML default.
            AutomaticCheckForUpdate_Checkbox.IsChecked = Settings.Default.AutomaticallyCheckForUpdates;
        }

        /// <summary>
        /// The AboutWindow page link on the menu
        /// </summary>
        private void AboutWindow_Click(object sender, RadRoutedEventArgs e)
        {
            AboutWindow window = new();
            // The window is modal, so this blocks until the about window closes.
            window.ShowDialog();

            return;
        }
        private void Exit_Click(object sender, RadRoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void AutomaticCheckForUpdate_Click(object sender, RadRoutedEventArgs e)
        {
            Settings.Default.AutomaticallyCheckForUpdates = AutomaticCheckForUpdate_Checkbox.IsChecked;
            // Saves the user-scoped value so it survives restarts.
            Settings.Default.Save();
        }
    }
}
