/*
 * Code-behind that only builds the chronoamperometry screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class ChronoAmperometryView
    {
        public ChronoAmperometryView()
        {
            InitializeComponent();
        }
    }
}
