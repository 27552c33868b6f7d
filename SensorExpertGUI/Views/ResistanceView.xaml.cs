/*
 * Code-behind for the resistance screen; the constructor only loads the XAML layout via
 * InitializeComponent.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ResistanceView.xaml
    /// </summary>
    public partial class ResistanceView : UserControl
    {
        public ResistanceView()
        {
            InitializeComponent();
        }
    }
}
