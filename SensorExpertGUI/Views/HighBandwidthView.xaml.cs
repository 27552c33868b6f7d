/*
 * Code-behind for the high-bandwidth screen; its constructor only builds the XAML-defined layout
 * through InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HighBandwidthView.xaml
    /// </summary>
    public partial class HighBandwidthView : UserControl
    {
        public HighBandwidthView()
        {
            InitializeComponent();
        }
    }
}
