/*
 * Turns flat lists of firmware floats into plot data, and sequence steps into measurement options,
 * for square wave voltammetry. Both behave differently for each of two technique variants.
 * GetGraphData first calls GetOptionsFromSequenceSpec on the graph's sequence to get the ramp and
 * frequency settings. It then reads FirmwareResults in fixed-size records: two floats for
 * MeasureWare and five otherwise. From these it fills the plot columns, the axis window and the
 * info panel. GetOptionsFromSequenceSpec maps sub-tool name/value pairs onto a new options object,
 * and the handler's own variant field decides which set of names it recognises.
 */
using Technique.Common;
using System.Collections.Generic;
using Technique.SquareWaveVoltammetry.Properties;


namespace Technique.SquareWaveVoltammetry
{
    /// <summary>
    /// Chooses its variant once, in a constructor, and every later call branches on it. The options
    /// object reads its variant from settings on its own, so with the second constructor the two
    /// can differ.
    /// </summary>
    public class SquareWaveVoltammetryHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// The stored setting is an integer cast to the enum: 0 is AD5940Basic and 1 is
        /// MeasureWare.
        /// </summary>
        public SquareWaveVoltammetryHandler()
        {
            variant = (TechniqueVariant)Settings.Default.TechniqueVariant;
        }

        public SquareWaveVoltammetryHandler(TechniqueVariant variant)
        {
            this.variant = variant;
        }

        /// <summary>
        /// Works on one batch of results per call. The running count starts from gs.NumTotalResults
        /// and is raised by this batch's size, so callers pass the previous total back in on the
        /// next call.
        /// </summary>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            int valuesPerResult = 2;
            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;

            // This class's override always builds this options type, so the cast is not null here.
            // A null sequence still yields an object holding constructor defaults.
            var mo = GetOptionsFromSequenceSpec(gs.Sequence) as SquareWaveVoltammetryMeasurementOptions;

            if (variant == TechniqueVariant.MeasureWare)
            {
                valuesPerResult = 2;
                // Integer division drops a trailing partial record. For example, 5 floats give 2
                // results and the fifth float is ignored.
                int numResults = gs.FirmwareResults.Count / valuesPerResult;
                int resultsIndex;

                // The x window spans the ramp plus one square-wave amplitude. For example, start
                // -0.5, peak 0.5 and amplitude 0.05 give a width of 1.05 starting at -0.5.
                gd.WindowSize = mo.RampPeak - mo.RampStart + mo.SquareWaveAmp;
                gd.MinimumX = mo.RampStart;

                // Column 0 holds voltage and column 1 holds current.
                gd.CreateValueItems(new string[] { " Voltage (V)", " Current (uA)" }, numResults);
                gd.CreateInfoPanelItems(new string[] { "Results", "Scan Time" });

                // An empty batch leaves the running total unchanged and the info panel items as
                // created.
                if (numResults > 0)
                {
                    for (int i = 0; i < numResults; i++)
                    {
                        resultsIndex = i * valuesPerResult;

                        // In this layout current sits first in each record and voltage second, the
                        // reverse of the plot column order.
                        float voltage = gs.FirmwareResults[resultsIndex + 1];
                        float current = gs.FirmwareResults[resultsIndex + 0];

                        gd.PlotValues[1][i] = current;
                        gd.PlotValues[0][i] = voltage;

                    }

                    gd.NumTotalResults = gd.NumTotalResults + numResults;

                    // Expected point count is two per ramp step plus one. For example, 0 to 1 in
                    // steps of 0.01 gives 100 * 2 + 1 = 201. This is float arithmetic, so a zero
                    // RampStep gives infinity rather than an exception.
                    float FinalPoint = ((mo.RampPeak - mo.RampStart) / mo.RampStep) * 2f + 1;
                    // With 201 points and a frequency of 25, the time is (201 - 1) / 2 / 25 = 4.00
                    // s.
                    double TotalTime = (FinalPoint - 1) / 2 / mo.SquareWaveFreq;

                    // Shown as points received so far over points expected.
                    gd.UpdateInfoPanelItem("Results", gd.NumTotalResults.ToString() + " / " + FinalPoint.ToString());
                    gd.UpdateInfoPanelItem("Scan Time", TotalTime.ToString("0.00") + " S");
                }
            }
            else
            {
                // Each record here holds five floats, indexed through ResultsOffset. SampleNo and
                // SamplePeriod are not read by this method.
                valuesPerResult = 5;
                int numResults = gs.FirmwareResults.Count / valuesPerResult;
                float CurrentValue = 0;
                float StimulusValue = 0;
                float SampleTimeValue = 0;
                string CurrentUnits = "nA";
                string StimulusUnits = "mV";
                float CurrentUnitsMultiplier = 1;
                string TimeUnits = "ms";
                float TimeUnitsMultiplier = 1;
                // Scan time in milliseconds is |peak - start| / step / frequency * 2 * 1000. The
                // constructor defaults give 2000 / 2.148 ≈ 931.1, then / 50 ≈ 18.62, then * 2 ≈
                // 37.24, then * 1000 ≈ 37244 ms. Math.Abs keeps descending ramps positive.
                double ScanTime = System.Math.Abs(mo.RampPeak - mo.RampStart) / mo.RampStep / mo.SquareWaveFreq * 2F * 1000;
                List<string> valueItems = new List<string>();

                // Longer scans switch to seconds: 37244 ms becomes 37.244 s. The multiplier is
                // applied only to this window width, not to sample times read below.
                if (ScanTime > 1000)
                {
                    TimeUnits = "s";
                    TimeUnitsMultiplier = 1000;
                    ScanTime /= TimeUnitsMultiplier;
                }

                // MaxCurrentmA picks the current unit and divisor, which treat the raw reading as
                // nanoamps. With the default 9 mA the unit is mA, so a raw 2,500,000 is plotted as
                // 2.5. A value of 0.05 gives μA with a divisor of 1000, and below 0.01 the raw
                // value is plotted as nA.
                if (mo.MaxCurrentmA >= 1)
                {
                    CurrentUnits = "mA";
                    CurrentUnitsMultiplier = 1000 * 1000;
                }
                else if (mo.MaxCurrentmA >= 0.01)
                {
                    CurrentUnits = "μA";
                    CurrentUnitsMultiplier = 1000;
                }
                else
                {
                    CurrentUnits = "nA";
                    CurrentUnitsMultiplier = 1;
                }
                // Picks the axes from the graph id. An id not listed leaves valueItems empty and
                // does not set the window here, and the loop below then writes no plot values.
                switch (gs.GraphID)
                {
                    case "SWV Response":
                        valueItems.Add(string.Format("Time ({0})", TimeUnits));
                        valueItems.Add(string.Format("Current ({0})", CurrentUnits));
                        // The window is in the unit chosen above, so it is seconds once the scan
                        // exceeds 1000 ms.
                        gd.WindowSize = ScanTime;
                        gd.MinimumX = 0;
                        break;

                    case "Current vs Voltage":
                        valueItems.Add(string.Format("Stimulus ({0})", StimulusUnits));
                        valueItems.Add(string.Format("Current ({0})", CurrentUnits));
                        // Same width as the MeasureWare case, but with the stimulus labelled in
                        // mV.
                        gd.WindowSize = mo.RampPeak - mo.RampStart + mo.SquareWaveAmp;
                        gd.MinimumX = mo.RampStart;
                        break;

                    case "Current vs Index":
                        valueItems.Add("Index");
                        valueItems.Add(string.Format("Current ({0})", CurrentUnits));
                        // Uses the running total from before this batch, because the total is
                        // raised only after the loop.
                        gd.WindowSize = gd.NumTotalResults + 1;
                        gd.MinimumX = 0;
                        break;
                }
                // Info panel items are created even when the batch is empty.
                gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Current (μA)", "Time (s)" });
                gd.CreateValueItems(valueItems.ToArray(), numResults);

                if (numResults > 0)
                {
                    for (int i = 0; i < numResults; i++)
                    {
                        var resultsIndex = i * valuesPerResult;

                        // Only current is scaled to the chosen unit. Stimulus and sample time are
                        // used as read.
                        CurrentValue = gs.FirmwareResults[resultsIndex + (int)ResultsOffset.Current] / CurrentUnitsMultiplier;
                        SampleTimeValue = gs.FirmwareResults[resultsIndex + (int)ResultsOffset.SampleTime];
                        StimulusValue = gs.FirmwareResults[resultsIndex + (int)ResultsOffset.Stimulus];

                        switch (gs.GraphID)
                        {
                            case "SWV Response":
                                gd.PlotValues[0][i] = SampleTimeValue;
                                gd.PlotValues[1][i] = CurrentValue;
                                break;

                            case "Current vs Voltage":
                                gd.PlotValues[0][i] = StimulusValue;
                                gd.PlotValues[1][i] = CurrentValue;
                                break;

                            case "Current vs Index":
                                // Indices continue from earlier batches. With 40 earlier results
                                // and a batch of 3, the x values are 40, 41 and 42.
                                gd.PlotValues[0][i] = gd.NumTotalResults + i;
                                gd.PlotValues[1][i] = CurrentValue;
                                break;
                        }

                        // Rewritten on every record, so the panel ends showing the batch's last
                        // record. It shows the unscaled current to three decimals and the sample
                        // time rounded to a whole number.
                        gd.UpdateInfoPanelItem("Current (μA)", gs.FirmwareResults[resultsIndex + (int)ResultsOffset.Current].ToString("0.000"));
                        gd.UpdateInfoPanelItem("Time (s)", gs.FirmwareResults[resultsIndex + (int)ResultsOffset.SampleTime].ToString("0"));

                    }

                    // Raised only after the loop so the index plot above can use the pre-batch
                    // total as its base.
                    gd.NumTotalResults = gd.NumTotalResults + numResults;
                    gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
                }
            }

        }

        /// <summary>
        /// Starts from a fresh options object and overlays every matching sub-value in sequence
        /// order, so a later value for the same name overwrites an earlier one. Unknown names are
        /// ignored. int.Parse, uint.Parse and float.Parse throw on text they cannot parse.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            SquareWaveVoltammetryMeasurementOptions measureOptions = new SquareWaveVoltammetryMeasurementOptions();

            if (sequenceSpec != null)
            {
                foreach (var step in sequenceSpec.SequenceSteps)
                {
                    var topLevelName = step.StepName;
                    // Two spellings of the step name are accepted. Steps with any other name are
                    // skipped entirely.
                    if (topLevelName == "Square Wave Voltammetry" || topLevelName == "Square Wave Volt.")
                    {
                        foreach (var sub in step.StepValues)
                        {
                            // The handler's variant, not the options object's, decides which names
                            // are recognised.
                            if (variant == TechniqueVariant.MeasureWare)
                            {
                                switch (sub.SubToolName)
                                {
                                    case "Channel":
                                        // FeedbackOfActions is replaced on each recognised value,
                                        // so after the loop it holds only the last message. Here
                                        // continue just moves to the next sub-value, as break
                                        // would.
                                        measureOptions.Channel = int.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.Channel.ToString("0")
                                        };
                                        continue;

                                    case "Current Range":
                                        measureOptions.CurrentRange = int.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.CurrentRange.ToString("0")
                                        };
                                        continue;

                                    case "Ramp Start":
                                        // Float settings are echoed with format "0", so 0.25
                                        // appears in the message as "0".
                                        measureOptions.RampStart = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.RampStart.ToString("0")
                                        };
                                        continue;

                                    case "Ramp Peak":
                                        measureOptions.RampPeak = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.RampPeak.ToString("0")
                                        };
                                        continue;

                                    case "Ramp Step":
                                        measureOptions.RampStep = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.RampStep.ToString("0")
                                        };
                                        continue;

                                    case "Square Wave Frequency":
                                        measureOptions.SquareWaveFreq = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.SquareWaveFreq.ToString("0")
                                        };
                                        continue;

                                    case "Square Wave Amplitude":
                                        measureOptions.SquareWaveAmp = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.SquareWaveAmp.ToString("0")
                                        };
                                        continue;

                                    case "Equilibration":
                                        measureOptions.Equilibration = float.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.Equilibration.ToString("0")
                                        };
                                        continue;

                                    case "Post Measurement":
                                        measureOptions.PostMeasureShdn = int.Parse(sub.SubToolValue);
                                        FeedbackOfActions = new Utilities.Feedback.Feedback
                                        {
                                            FeedbackType = Utilities.Feedback.FeedBackType.Info,
                                            FeedbackMessage = step.StepName + "." + sub.SubToolName + " was set to " + measureOptions.PostMeasureShdn.ToString("0")
                                        };
                                        continue;
                                }
                            }
                            else
                            {
                                // This variant uses different names that map onto shared
                                // properties: "Initial Potential" goes to RampStart and "Final
                                // Potential" to RampPeak. No feedback message is set for these.
                                switch (sub.SubToolName)
                                {
                                    case "RLoad":
                                        measureOptions.LpTiaRl = uint.Parse(sub.SubToolValue);
                                        break;
                                    case "Initial Potential":
                                        measureOptions.RampStart = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Final Potential":
                                        measureOptions.RampPeak = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Step Potential":
                                        measureOptions.RampStep = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Current Range":
                                        // Here "Current Range" is a float in milliamps.
                                        // GetGraphData uses it to choose the current unit.
                                        measureOptions.MaxCurrentmA = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Bidirectional":
                                        // Only the exact text "1" turns this on. Any other value,
                                        // such as "true", stores 0.
                                        if (sub.SubToolValue == "1")
                                        {
                                            measureOptions.Bidirectional = 1;
                                        }
                                        else
                                        {
                                            measureOptions.Bidirectional = 0;
                                        }
                                        break;
                                    case "Calibration Resistor":
                                        measureOptions.RcalVal = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Quiet Time":
                                        measureOptions.QuietTimes = float.Parse(sub.SubToolValue);
                                        break;
                                    case "VZero Start":
                                        measureOptions.VzeroStart = float.Parse(sub.SubToolValue);
                                        break;
                                    case "VZero Peak":
                                        measureOptions.VzeroPeak = float.Parse(sub.SubToolValue);
                                        break;
                                    case "PGA Gain Select":
                                        measureOptions.AdcPgaGain = uint.Parse(sub.SubToolValue);
                                        break;
                                    case "ADC Reference Voltage":
                                        measureOptions.ADCRefVolt = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Frequency":
                                        measureOptions.SquareWaveFreq = float.Parse(sub.SubToolValue);
                                        break;
                                    case "Amplitude":
                                        measureOptions.SquareWaveAmp = float.Parse(sub.SubToolValue);
                                        break;
                                    case "ADC Positive Input":
                                        measureOptions.AdcPositiveInput = uint.Parse(sub.SubToolValue);
                                        break;
                                    case "ADC Negative Input":
                                        measureOptions.AdcNegativeInput = uint.Parse(sub.SubToolValue);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The options object is still returned, holding only constructor defaults.
                FeedbackOfActions = new Utilities.Feedback.Feedback
                {
                    FeedbackType = Utilities.Feedback.FeedBackType.Error,
                    FeedbackMessage = "No sequence was available."
                };
            }
            return measureOptions;
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        private TechniqueVariant variant;
    }
}
