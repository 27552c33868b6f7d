/*
 * Code-behind for the filtering view; it only loads the content defined in its XAML.
 */
using System.Windows.Controls;


namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for FilteringView.xaml
    /// </summary>
    public partial class FilteringView : UserControl
    {
        public FilteringView()
        {
            InitializeComponent();            
        }        
    }    
}
