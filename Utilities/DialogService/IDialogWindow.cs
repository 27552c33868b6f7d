using System.Windows;

namespace Utilities.DialogService
{
    /// <summary>
    /// The members of a WPF window a dialog service and a dialog view model use.
    /// </summary>
    public interface IDialogWindow
    {
        bool? DialogResult { get; set; }

        object DataContext { get; set; }

        Window Owner { get; set; }

        WindowStartupLocation WindowStartupLocation { get; set; }

        bool? ShowDialog();
    }
}
