/*
 * Code-behind that only builds the battery impedance screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class BatteryImpedanceView
    {
        public BatteryImpedanceView()
        {
            InitializeComponent();
        }
    }
}
