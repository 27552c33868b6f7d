/*
 * Code-behind that only builds the electrocardiogram screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class ElectrocardiogramView
    {
        public ElectrocardiogramView()
        {
            InitializeComponent();
        }
    }
}
