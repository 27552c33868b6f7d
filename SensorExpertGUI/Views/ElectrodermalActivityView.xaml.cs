/*
 * Code-behind that only builds the electrodermal activity screen from XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class ElectrodermalActivityView
    {
        public ElectrodermalActivityView()
        {
            InitializeComponent();
        }
    }
}
