/*
 * Code-behind that only builds the linear sweep voltammetry screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class LinearSweepVoltammetryView
    {
        public LinearSweepVoltammetryView()
        {
            InitializeComponent();
        }
    }
}
