/*
 * Code-behind for the getting-started window. isClosed tells the dashboard that this window can
 * no longer be shown, and the "never show again" choice is saved in the user settings at once.
 */
using System;
using System.Windows;
using SensorExpertGUI.Properties;

namespace SensorExpertGUI
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : Window
    {
        /// <summary>
        /// Set once the window has closed; a closed WPF window cannot be shown again.
        /// </summary>
        public bool isClosed;

        public WelcomeWindow()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            isClosed = true;
        }

        private void NeverShowAgain_Changed(object sender, RoutedEventArgs e)
        {
            Settings.Default.NeverShowGettingStarted = neverShowAgain.IsChecked == true;
            Settings.Default.Save();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
