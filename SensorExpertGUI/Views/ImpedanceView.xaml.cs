/*
 * Code-behind for the impedance screen; the constructor only loads the XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ImpedanceView.xaml
    /// </summary>
    public partial class ImpedanceView : UserControl
    {
        public ImpedanceView()
        {
            InitializeComponent();
        }
    }
}
