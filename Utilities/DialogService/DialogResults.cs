namespace Utilities.DialogService
{
    /// <summary>
    /// How a dialog was closed.
    /// </summary>
    public enum DialogResults
    {
        Undefined,
        Yes,
        No,
        Ok,
        Cancel
    }
}
