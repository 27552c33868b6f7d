/*
 * Mirrors the AutoCheckFirmwareUpdate application setting in a toggle: the stored value sets the
 * toggle when the view is built, and the handler copies the toggle state back into the setting.
 */
using System.Windows;
using System.Windows.Controls;


namespace SensorExpertGUI.Views.Dialogs.Firmware
{
    /// <summary>
    /// Interaction logic for LoadFirmwareView.xaml
    /// </summary>
    public partial class LoadFirmwareView : UserControl
    {
        public LoadFirmwareView()
        {
            this.InitializeComponent();

            if (SensorExpertGUI.Properties.Settings.Default.AutoCheckFirmwareUpdate)
            {
                btnAutoCheckUpdates.IsChecked = true;
            }
            else
            {
                btnAutoCheckUpdates.IsChecked = false;
            }
        }
        private void AutoCheckUpdates_Checked(object sender, RoutedEventArgs e)
        {

            // The whole toggle state is copied rather than just true, so one handler can serve
            // both checked and unchecked events; IsChecked.Value throws if the toggle is in the
            // indeterminate null state.
            SensorExpertGUI.Properties.Settings.Default.AutoCheckFirmwareUpdate = btnAutoCheckUpdates.IsChecked.Value;                     
        }  
    }
}
