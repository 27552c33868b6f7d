/*
 * Code-behind for the electrode configuration screen; the constructor only loads its XAML layout
 * via InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ElectrodeConfigView.xaml
    /// </summary>
    public partial class ElectrodeConfigView : UserControl
    {
        public ElectrodeConfigView()
        {
            InitializeComponent();
        }
    }
}
