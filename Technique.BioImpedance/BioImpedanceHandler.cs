/*
 * Builds graph and info-panel data from raw firmware results for BioImpedance, and turns a
 * sequence spec into BioImpedance measurement options. GetGraphData reads the firmware results as
 * a flat list of (time, current) pairs, fills one value row per pair and advances a running sample
 * count. GetOptionsFromSequenceSpec walks the "Bio Impedance" step's sub-tools, parses the two
 * placeholder values and records a feedback message in FeedbackOfActions.
 */
using SequenceSpec;

namespace Technique.BioImpedance
{
    using Technique.Common;

    /// <summary>Class to determine how different aspects of the software and UI should behave when using BioImpedance.</summary>
    public class BioImpedanceHandler : MeasurementHandlerBase
    {
        public BioImpedanceHandler() : base() { }

        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            gd = new GraphPlotData();
            // The count starts from the settings' total so that new samples are added on top of
            // those counted before.
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 30; // Default size of window to show in graph
            gd.MinimumX = 0;

            // Each sample takes two consecutive floats: time first, then current.
            const int numValues = 2;

            gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Current (μA)", "Time (s)" });
            // Integer division drops an unpaired trailing value; e.g. 5 values give 2 samples and
            // the fifth is ignored.
            int newResults = gs.FirmwareResults.Count / numValues;
            gd.CreateValueItems(new string[] { "Time (s)", "Current (μA)" }, newResults);

            if(newResults > 0)
            {
                for(int i = 0; i < newResults; ++i)
                {
                    int xIndex = i * numValues;
                    float x, y;

                    x = gs.FirmwareResults[xIndex];
                    y = gs.FirmwareResults[xIndex + 1];
                    gd.UpdateValueItem(new float[] { x, y }, i);

                    // The info panel is overwritten on every pass, so after the loop it shows the
                    // last sample's current and time.
                    gd.UpdateInfoPanelItem("Current (μA)", (gs.FirmwareResults[i * numValues + 1]).ToString("0.000"));
                    gd.UpdateInfoPanelItem("Time (s)", gs.FirmwareResults[i * numValues].ToString("0"));
                }
                // E.g. a previous total of 10 with 3 new pairs gives 13.
                gd.NumTotalResults += newResults;
                gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
            }
        }

        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            BioImpedanceMeasurementOptions options = new BioImpedanceMeasurementOptions();

            if(sequenceSpec != null)
            {
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    // Steps with any other name are skipped.
                    switch (step.StepName)
                    {
                        case "Bio Impedance":
                            foreach (SubToolValues subTool in step.StepValues)
                            {
                                // Sub-tools with unknown names are ignored.
                                switch (subTool.SubToolName)
                                {
                                    case "PlaceHolderValue1":
                                        // float.Parse uses the current culture and throws if the
                                        // UI text is not a number; the exception is not caught
                                        // here.
                                        options.PlaceHolderValue1 = float.Parse(subTool.SubToolUIValue);
                                        // Each assignment replaces FeedbackOfActions, so only the
                                        // last parsed value's message remains; the "0" format
                                        // rounds, e.g. 12.6 is shown as 13.
                                        FeedbackOfActions = new Utilities.Feedback.Feedback { FeedbackType = Utilities.Feedback.FeedBackType.Ok, 
                                            FeedbackMessage = step.StepName + "." + subTool.SubToolName + " was set to " +
                                            options.PlaceHolderValue1.ToString("0") + " mV." };
                                        break;
                                    case "PlaceHolderValue2":
                                        options.PlaceHolderValue2 = float.Parse(subTool.SubToolUIValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Ok,
                                            FeedbackMessage = step.StepName + "." + subTool.SubToolName + " was set to " +
                                            options.PlaceHolderValue2.ToString("0") + " mV."
                                        };
                                        break;
                                }
                            }
                            break;

                    }
                }
            }
            else
            {
                // Without a spec the options keep their default values, and the feedback is still
                // of Ok type.
                FeedbackOfActions = new Utilities.Feedback.Feedback { FeedbackType = Utilities.Feedback.FeedBackType.Ok,
                                            FeedbackMessage = "No sequence was available." };
            }
            return options;
        }
    }
}
