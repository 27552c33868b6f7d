/*
 * Code-behind for the tool box view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;


namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for ToolBox.xaml
    /// </summary>
    public partial class ToolBox : UserControl
    {        
        public ToolBox()
        {
            this.InitializeComponent();
        }
    }
}
