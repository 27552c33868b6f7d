/*
 * Code-behind for the cell-on screen; the constructor only loads the XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CellOnView.xaml
    /// </summary>
    public partial class CellOnView : UserControl
    {
        public CellOnView()
        {
            InitializeComponent();
        }
    }
}
