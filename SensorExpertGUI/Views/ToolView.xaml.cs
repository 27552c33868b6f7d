/*
 * Code-behind for the tool view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for ToolView.xaml
    /// </summary>
    public partial class ToolView : UserControl
    {
        public ToolView()
        {
            InitializeComponent();
        }
    }
}
