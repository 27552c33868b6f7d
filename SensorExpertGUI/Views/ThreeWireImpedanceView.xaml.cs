/*
 * Code-behind that only builds the three-wire impedance screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class ThreeWireImpedanceView
    {
        public ThreeWireImpedanceView()
        {
            InitializeComponent();
        }
    }
}
