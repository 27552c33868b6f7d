/*
 * Abstract base for measurement handlers. Derived classes turn GraphPlotSettings into
 * GraphPlotData and derive MeasurementOptions from a sequence spec. Only FeedbackOfActions raises
 * a change notification; FeedbackMessage does not.
 */
using Utilities.Feedback;
using Utilities;
using SequenceSpec;

namespace Technique.Common
{
    public abstract class MeasurementHandlerBase : PropertyChangeNotifierBase
    {
        public MeasurementHandlerBase()
        {
            FeedbackMessage = string.Empty;
        }
         
        private Utilities.Feedback.Feedback feedbackOfActions;
        public Utilities.Feedback.Feedback FeedbackOfActions
        {
            get
            {
                return feedbackOfActions;
            }
            set
            {
                feedbackOfActions = value;
                // The name string must match the property name exactly, or listeners will not see
                // the change.
                RaisePropertyChanged("FeedbackOfActions");
            }
        }
        public string FeedbackMessage { get; set; }

        public abstract void GetGraphData(GraphPlotSettings graphplotsettings, out GraphPlotData graphplotdata);

        public abstract MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec);




    }
}
