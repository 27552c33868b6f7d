/*
 * Code-behind that only builds the body impedance screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class BodyImpedanceView
    {
        public BodyImpedanceView()
        {
            InitializeComponent();
        }
    }
}
