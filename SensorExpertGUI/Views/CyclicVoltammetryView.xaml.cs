/*
 * Code-behind that only builds the cyclic voltammetry screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class CyclicVoltammetryView
    {
        public CyclicVoltammetryView()
        {
            InitializeComponent();
        }
    }
}
