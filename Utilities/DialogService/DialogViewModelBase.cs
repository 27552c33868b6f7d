namespace Utilities.DialogService
{
    /// <summary>
    /// Base of a dialog's view model: the window's title and icon, and the result the dialog closes with.
    /// </summary>
    public abstract class DialogViewModelBase<T> : PropertyChangeNotifierBase
    {
        protected DialogViewModelBase(string title, string iconPath)
        {
            Title = title;
            IconPath = iconPath;
        }

        public string Title { get; set; }

        public string IconPath { get; set; }

        public T DialogResult { get; set; }

        /// <summary>
        /// Stores the result, then closes the modal window by setting its DialogResult.
        /// </summary>
        public void CloseDialogWithResult(IDialogWindow window, T result)
        {
            DialogResult = result;
            if (window != null)
            {
                window.DialogResult = true;
            }
        }
    }
}
