/*
 * Code-behind that only builds the amperometry screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class AmperometryView
    {
        public AmperometryView()
        {
            InitializeComponent();
        }
    }
}
