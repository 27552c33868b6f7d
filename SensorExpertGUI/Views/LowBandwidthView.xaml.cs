/*
 * Code-behind for the low-bandwidth screen; the constructor only loads its XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LowBandwidthView.xaml
    /// </summary>
    public partial class LowBandwidthView : UserControl
    {
        public LowBandwidthView()
        {
            InitializeComponent();
        }
    }
}
