/*
 * Code-behind for the shunt view; it only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for ShuntView.xaml
    /// </summary>
    public partial class ShuntView : UserControl
    {
        public ShuntView()
        {
            InitializeComponent();            
        }
    }
}
