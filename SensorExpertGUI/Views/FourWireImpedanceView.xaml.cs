/*
 * Code-behind that only builds the four-wire impedance screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class FourWireImpedanceView
    {
        public FourWireImpedanceView()
        {
            InitializeComponent();
        }
    }
}
