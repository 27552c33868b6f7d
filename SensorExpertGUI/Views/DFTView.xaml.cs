/*
 * Code-behind that only builds the DFT screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class DFTView
    {
        public DFTView()
        {
            InitializeComponent();
        }
    }
}
