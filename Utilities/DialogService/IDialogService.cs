namespace Utilities.DialogService
{
    /// <summary>
    /// Shows a dialog view model in a modal window and returns the result it closed with.
    /// </summary>
    public interface IDialogService
    {
        T OpenDialog<T>(DialogViewModelBase<T> viewModel);
    }
}
