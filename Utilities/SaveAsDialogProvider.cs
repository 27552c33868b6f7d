using Microsoft.Win32;

namespace Utilities
{
    /// <summary>
    /// Asks the user for a file to save to.
    /// </summary>
    public static class SaveAsDialogProvider
    {
        /// <summary>
        /// Shows a Save As dialog; returns the chosen path, or string.Empty when cancelled.
        /// </summary>
        /// <param name="defaultFileName">file name offered first</param>
        /// <param name="filter">file type filter, e.g. "C file (*.c)|*.c"</param>
        public static string GetSaveDialogPopup(string defaultFileName, string filter)
        {
            SaveFileDialog dialog = new SaveFileDialog { FileName = defaultFileName, Filter = filter, OverwritePrompt = true };
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }
    }
}
