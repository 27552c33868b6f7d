/*
 * Code-behind that only builds the open-circuit potential screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class OpenCircuitPotentialView
    {
        public OpenCircuitPotentialView()
        {
            InitializeComponent();
        }
    }
}
