/*
 * Turns the flat list of firmware results from an open circuit potential run into time and
 * potential plot series plus info panel text, and builds that technique's measurement options from
 * a sequence specification. GetGraphData reads each sample as a group of three values, advances
 * the running sample total it copies from the settings, and reports the latest values.
 * GetOptionsFromSequenceSpec scans the matching sequence steps, parses each recognised value into
 * a fresh options object and records a feedback message for each value it sets.
 */
using System;

using Technique.Common;
using SequenceSpec;

namespace Technique.OpenCircuitPotential
{
    public class OpenCircuitPotentialHandler : MeasurementHandlerBase
    {
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            // Each sample is a triple of time, voltage and voltage range; integer division drops
            // an incomplete trailing group, so 7 results give 2 samples and the seventh value is
            // ignored.
            int NumItemInRes = 3;
            int dataNumberTemp = gs.FirmwareResults.Count / NumItemInRes;
            gd = new GraphPlotData();
            // The total starts from the settings' running count and is only advanced below when
            // this batch holds at least one full sample.
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 30;
            gd.MinimumX = 0;
            gd.CreateValueItems(new string[] { "Time (s)", "Potential (mV)" }, dataNumberTemp);
            gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Voltage", "Time (s)", "VoltageRange" });
            
            if (dataNumberTemp > 0)
            {
                for (int i = 0; i < dataNumberTemp; i++)
                {
                    // For sample i = 2 the triple starts at index 6, so time is item 6, voltage
                    // item 7 and range item 8.
                    int j = i * NumItemInRes;
                    float time = gs.FirmwareResults[j];
                    // The raw voltage is scaled by 1000 to give the millivolt value shown on the
                    // "Potential (mV)" axis.
                    float voltage = gs.FirmwareResults[j+1] * 1000;
                    gd.PlotValues[0][i] = time;
                    gd.PlotValues[1][i] = voltage;
                    // System Status information - real time
                    gd.UpdateInfoPanelItem("Voltage", voltage.ToString("0.000") + " mV");
                    gd.UpdateInfoPanelItem("Time (s)", gs.FirmwareResults[j].ToString("0"));
                    gd.UpdateInfoPanelItem("VoltageRange", gs.FirmwareResults[j + 2].ToString("0.0") + " mV");
                    
                }
                // For example, a previous total of 120 and 9 results (3 samples) give 123.
                gd.NumTotalResults += dataNumberTemp;
                gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
            }
        }
        public override Technique.Common.MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            // A new options object is returned on every call, so any value not found in the
            // specification keeps its default.
            OpenCircuitPotentialMeasurementOptions SSmeasurementOptions = new OpenCircuitPotentialMeasurementOptions();
            if (sequenceSpec != null)
            {
                foreach (SequenceSpec.SequenceStep sequenceStep in sequenceSpec.SequenceSteps)
                {
                    // Every step with this exact name is read, so a value in a later matching step
                    // overwrites the same value from an earlier one.
                    if (sequenceStep.StepName == "Open Circuit Potential")
                    {
                        foreach (SequenceSpec.SubToolValues subtoolvalues in sequenceStep.StepValues)
                        {
                            //===========================================
                            // Acquire the values from SequenceSpec
                            switch (subtoolvalues.SubToolName)
                            {
                                case "Channel":
                                    // Int32.Parse throws on text that is not an integer, which
                                    // stops the whole scan; Single.Parse below also reads the text
                                    // with the current culture's number format.
                                    SSmeasurementOptions.Channel = Int32.Parse(subtoolvalues.SubToolValue);
                                    // Each assignment replaces the previous feedback, so after the
                                    // scan only the message for the last value set remains.
                                    FeedbackOfActions = new Utilities.Feedback.Feedback()
                                    {
                                        FeedbackType = Utilities.Feedback.FeedBackType.INFO,
                                        FeedbackMessage = sequenceStep.StepName + "." +
                                        subtoolvalues.SubToolName + " was set to Channel " + SSmeasurementOptions.Channel.ToString("0")
                                    };
                                    break;
                                case "Measure Interval":
                                    SSmeasurementOptions.MeasurementInterval = Single.Parse(subtoolvalues.SubToolValue);
                                    FeedbackOfActions = new Utilities.Feedback.Feedback()
                                    {
                                        FeedbackType = Utilities.Feedback.FeedBackType.INFO,
                                        FeedbackMessage = sequenceStep.StepName + "." +
                                        subtoolvalues.SubToolName + " was set to " +
                                        SSmeasurementOptions.MeasurementInterval.ToString("0.00") + "S"
                                    };
                                    break;
                                case "Post Measurement":
                                    SSmeasurementOptions.PostMeasurement = Int32.Parse(subtoolvalues.SubToolValue);
                                    FeedbackOfActions = new Utilities.Feedback.Feedback()
                                    {
                                        FeedbackType = Utilities.Feedback.FeedBackType.INFO,
                                        FeedbackMessage = sequenceStep.StepName + "." +
                                        subtoolvalues.SubToolName + " was set to " + SSmeasurementOptions.PostMeasurement.ToString("0") + " (" + subtoolvalues.SubToolUIValue + ")"
                                    };
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no specification, the options keep their defaults; a specification with no
                // matching step leaves the feedback unchanged.
                FeedbackOfActions = new Utilities.Feedback.Feedback()
                {
                    FeedbackType = Utilities.Feedback.FeedBackType.INFO,
                    FeedbackMessage = "No sequence was available."
                };
            }
            return SSmeasurementOptions;
        }
    }
}
