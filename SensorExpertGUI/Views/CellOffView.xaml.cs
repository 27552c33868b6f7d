/*
 * Code-behind for the cell-off screen; the constructor only loads the XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CellOffView.xaml
    /// </summary>
    public partial class CellOffView : UserControl
    {
      public CellOffView()
        {
            InitializeComponent();
        }
    }
}
