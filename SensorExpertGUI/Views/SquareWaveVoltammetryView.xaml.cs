/*
 * Code-behind that only builds the square wave voltammetry screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class SquareWaveVoltammetryView
    {
        public SquareWaveVoltammetryView()
        {
            InitializeComponent();
        }
    }
}
