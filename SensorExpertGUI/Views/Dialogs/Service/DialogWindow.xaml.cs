/*
 * A window that lets a dialog service work through IDialogWindow alone. Each explicitly
 * implemented member forwards to the matching property or method of Window, so the service can set
 * the owner, data context and start position, show the window modally and read its result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace SensorExpertGUI.Views.Dialogs.Service
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window, Utilities.DialogService.IDialogWindow
    {
        public DialogWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On a window shown with ShowDialog, setting DialogResult closes it; on a window not shown
        /// modally, WPF throws InvalidOperationException.
        /// </summary>
        bool? Utilities.DialogService.IDialogWindow.DialogResult
        {
            get { return base.DialogResult; }
            set { base.DialogResult = value; }
        }

        object Utilities.DialogService.IDialogWindow.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        Window Utilities.DialogService.IDialogWindow.Owner
        {
            get { return base.Owner; }
            set { base.Owner = value; }
        }

        WindowStartupLocation Utilities.DialogService.IDialogWindow.WindowStartupLocation
        {
            get { return base.WindowStartupLocation; }
            set { base.WindowStartupLocation = value; }
        }

        /// <summary>
        /// Blocks until the window closes and returns the DialogResult it closed with.
        /// </summary>
        bool? Utilities.DialogService.IDialogWindow.ShowDialog()
        {
            return base.ShowDialog();
        }
    }
}
