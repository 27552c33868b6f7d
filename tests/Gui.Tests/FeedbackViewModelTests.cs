using System.Diagnostics;
using System.Threading;
using SensorExpertGUI.ViewModel;
using Utilities.Feedback;
using Xunit;

namespace Gui.Tests
{
    public class FeedbackViewModelTests
    {
        /// <summary>
        /// A message shown for a time reads Ready and empty afterwards; an older message's time does not clear a newer one.
        /// </summary>
        [Fact]
        public void TimedMessageFallsBackToReadyUnlessReplaced()
        {
            var feedback = new FeedbackViewModel();
            feedback.SetFeedback(FeedBackType.Error, "first", 50);
            feedback.SetFeedback(FeedBackType.Warning, "second");
            Thread.Sleep(300);
            Assert.Equal(FeedBackType.Warning, feedback.FeedbackType);
            Assert.Equal("second", feedback.FeedbackMessage);

            feedback.SetFeedback(FeedBackType.Information, "third", 50);
            Stopwatch watch = Stopwatch.StartNew();
            while (feedback.FeedbackType != FeedBackType.Ready && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(10);
            }
            Assert.Equal(FeedBackType.Ready, feedback.FeedbackType);
            Assert.Equal(string.Empty, feedback.FeedbackMessage);
        }
    }
}
