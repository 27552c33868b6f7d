/*
 * Code-behind that only builds the attenuation screen from its XAML.
 */
namespace SensorExpertGUI.Views
{
    public partial class AttenuationView
    {
        public AttenuationView()
        {
            InitializeComponent();
        }
    }
}
