/*
 * Turns a chrono-amperometry run into plot data and measurement options. GetGraphData reads the
 * firmware results as a flat list of alternating time and current values. It splits them into two
 * parallel plot series and updates a running sample count and the info panel.
 * GetOptionsFromSequenceSpec walks a sequence specification and copies the recognised values into
 * a ChronoAmperometryMeasurementOptions, setting FeedbackOfActions as it goes.
 */
using Technique.Common;
using Utilities.Feedback;

namespace Technique.ChronoAmperometry
{
    public class ChronoAmperometryHandler : MeasurementHandlerBase
    {
        public ChronoAmperometryHandler()
        {
        }

        /// <summary>
        /// Builds a new GraphPlotData on every call from the whole results list. The sample count
        /// is the caller's total from gs plus the pairs found here.
        /// </summary>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 30;

            gd.MinimumX = 0;
            gd.PlotValues = new double[2][];
            gd.PlotLabels = new string[2];
            gd.PlotLabels[0] = "Time (s)";
            gd.PlotLabels[1] = "Current (μA)";
            gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Current (μA)", "Time (s)" });

            // With no results, both series are empty arrays rather than null. The early return
            // skips the count update, so NumTotalResults keeps the value from gs.
            if (gs.FirmwareResults.Count == 0)
            {
                gd.PlotValues[0] = new double[0];
                gd.PlotValues[1] = new double[0];
                return;
            }
            // Integer division counts whole time/current pairs, so an odd trailing value is
            // ignored. Example: 7 values give 3 points, with times at indices 0, 2 and 4 and
            // currents at 1, 3 and 5.
            int numDataPoints = gs.FirmwareResults.Count / 2;
            gd.PlotValues[0] = new double[numDataPoints];
            gd.PlotValues[1] = new double[numDataPoints];
            for (int j = 0; j < numDataPoints; j++)
            {
                gd.PlotValues[0][j] = gs.FirmwareResults[j * 2];
                gd.PlotValues[1][j] = gs.FirmwareResults[(j * 2) + 1];
                // The panel is rewritten on every pass, so afterwards it shows only the last
                // sample's current (three decimals) and time (whole seconds).
                gd.UpdateInfoPanelItem("Current (μA)", gs.FirmwareResults[(j * 2) + 1].ToString("0.000"));
                gd.UpdateInfoPanelItem("Time (s)", gs.FirmwareResults[(j * 2)].ToString("0"));
            }
            // Example: a gs.NumTotalResults of 10 and 6 result values give 3 points and a total of
            // 13.
            gd.NumTotalResults += numDataPoints;
            gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
        }

        /// <summary>
        /// Only steps named "Chrono Amperometry" are read and other sub-tool names are skipped. A
        /// later matching value overwrites an earlier one.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            if (sequenceSpec != null)
            {
                ChronoAmperometryMeasurementOptions options = new ChronoAmperometryMeasurementOptions();
                foreach (var step in sequenceSpec.SequenceSteps)
                {
                    switch (step.StepName)
                    {
                        case "Chrono Amperometry":
                            {
                                foreach (var val in step.StepValues)
                                {
                                    switch (val.SubToolName)
                                    {
                                        case "PlaceHolderValue1":
                                            // float.Parse throws on text that is not a number and
                                            // uses the current culture's number format. Each
                                            // FeedbackOfActions assignment replaces the previous
                                            // one, so only the latest message remains.
                                            options.PlaceHolderValue1 = float.Parse(val.SubToolUIValue);
                                            FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Information, FeedbackMessage = step.StepName + "." + val.SubToolName + " was set to " + options.PlaceHolderValue1.ToString("0") + " mV." };
                                            break;
                                        case "PlaceHolderValue2":
                                            options.PlaceHolderValue2 = float.Parse(val.SubToolUIValue);
                                            FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Information, FeedbackMessage = step.StepName + "." + val.SubToolName + " was set to " + options.PlaceHolderValue2.ToString("0") + " mV." };
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            }
                        default:
                            break;
                    }
                }
                return options;
            }
            else
            {
                FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Information, FeedbackMessage = "No sequence was available." };
                // For a missing spec the caller gets null, the default of a reference type,
                // together with the feedback message.
                return default(MeasurementOptions);
            }
        }
    }
}
