/*
 * Code-behind for the switch-matrix view; it only loads the content defined in its XAML.
 */
using System.Windows.Controls;


namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for SwitchMatrixView.xaml
    /// </summary>
    public partial class SwitchMatrixView : UserControl
    {       
        public SwitchMatrixView()
        {
            this.InitializeComponent();                           
        }
    }


}
