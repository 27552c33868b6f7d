/*
 * Code-behind that only builds the bio-impedance screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class BioImpedanceView
    {
        public BioImpedanceView()
        {
            InitializeComponent();
        }
    }
}
