/*
 * Shows a dialog view model in a new modal DialogWindow centred over the main window. Because
 * ShowDialog blocks, the caller gets the view model's DialogResult only after the window has
 * closed.
 */
using System.Windows;
using SensorExpertGUI.Views.Dialogs.Firmware;
using SensorExpertGUI.Views.Dialogs.Service;
using SensorExpertGUI.ViewModel;
using Utilities.DialogService;

namespace SensorExpertGUI.ViewModel.Dialogs.Service
{
    public class DialogService : IDialogService
    {
        public T OpenDialog<T>(DialogViewModelBase<T> viewModel)
        {
            IDialogWindow view = new DialogWindow();
            // place the view model in the view's data context.
            view.DataContext = viewModel;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // show the view.
            view.ShowDialog();
            // return the dialog's result to the caller.
            return viewModel.DialogResult;
        }
    }
}
