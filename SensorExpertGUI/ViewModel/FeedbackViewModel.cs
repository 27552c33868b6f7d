/*
 * Holds the status line shown to the user: a feedback type and message. A message set with a
 * duration is cleared back to Ready with an empty message when that time has passed, unless a newer
 * message replaced it first; a message set without a duration stays until replaced.
 */
using System.Threading;
using Utilities;
using Utilities.Feedback;

namespace SensorExpertGUI.ViewModel
{
    public class FeedbackViewModel : PropertyChangeNotifierBase
    {
        private readonly object sync = new object();
        private FeedBackType feedbackType = FeedBackType.Ready;
        private string feedbackMessage = string.Empty;
        /// <summary>
        /// Counts SetFeedback calls, so an expiry timer only clears the message it was started for.
        /// </summary>
        private int generation;
        private Timer expiryTimer;

        public FeedbackViewModel()
        {
        }

        public FeedBackType FeedbackType
        {
            get { return feedbackType; }
            private set
            {
                feedbackType = value;
                RaisePropertyChanged("FeedbackType");
            }
        }

        public string FeedbackMessage
        {
            get { return feedbackMessage; }
            private set
            {
                feedbackMessage = value;
                RaisePropertyChanged("FeedbackMessage");
            }
        }

        /// <summary>
        /// Shows a message; with durationMs above 0 it is cleared after that many milliseconds.
        /// </summary>
        public void SetFeedback(FeedBackType type, string message, int durationMs = 0)
        {
            lock (sync)
            {
                int stamp = ++generation;
                expiryTimer?.Dispose();
                expiryTimer = null;
                FeedbackType = type;
                FeedbackMessage = message;
                if (durationMs > 0)
                {
                    expiryTimer = new Timer(_ => Expire(stamp), null, durationMs, Timeout.Infinite);
                }
            }
        }

        private void Expire(int stamp)
        {
            lock (sync)
            {
                if (stamp == generation)
                {
                    FeedbackType = FeedBackType.Ready;
                    FeedbackMessage = string.Empty;
                }
            }
        }
    }
}
