/*
 * Code-behind for the MMR register screen; the constructor only loads the XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MMRRegisterView.xaml
    /// </summary>
    public partial class MMRRegisterView : UserControl
    {
        public MMRRegisterView()
        {
            InitializeComponent();
        }
    }
}
