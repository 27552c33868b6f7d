namespace Utilities.Feedback
{
    /// <summary>
    /// Kind of a feedback message; every spelling used across the application.
    /// </summary>
    public enum FeedBackType
    {
        Error,
        ERROR,
        Warning,
        WARNING,
        WARN,
        Info,
        INFO,
        Information,
        Ready,
        Failure,
        Failed,
        Ok,
        Operation,
        FeedbackError,
        FeedbackDebug,
        positiveUpdate,
        negativeUpdate
    }

    /// <summary>
    /// A message about an action, with its kind.
    /// </summary>
    public class Feedback
    {
        public FeedBackType FeedbackType { get; set; }

        public string FeedbackMessage { get; set; }
    }
}
