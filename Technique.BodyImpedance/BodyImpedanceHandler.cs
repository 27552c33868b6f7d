/*
 * Converts the flat list of numbers reported by the firmware for a body impedance measurement into
 * graph rows and info-panel text, and builds the measurement options from a sequence
 * specification. GetGraphData calls GetOptionsFromSequenceSpec on the sequence in the plot
 * settings. The sweep-enable flag and point count it gets back choose the x axis, which is
 * frequency for a sweep and scaled time otherwise. The firmware results are then read as
 * consecutive six-value records laid out as in ResultsOffset. Parsing problems are not thrown back
 * to the caller but are reported through FeedbackOfActions.
 */
using System;
using Technique.Common;
using Utilities.Feedback;
using SequenceSpec;

namespace Technique.BodyImpedance
{
    public class BodyImpedanceHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Position of each value inside one six-value firmware record; the record for point n
        /// starts at index n * 6.
        /// </summary>
        public enum ResultsOffset
        {
            Magnitude = 0,
            Phase,
            Frequency,
            Time,
            SampleNo,
            SamplePeriod
        };

        public BodyImpedanceHandler() : base() { }

        /// <summary>
        /// Picks a display unit for a time span given in microseconds, returning the unit label and
        /// the divisor that converts microseconds into that unit.
        /// </summary>
        public void ScaleTimeUnitsToWindowSize(double scan_time, out string time_unit, out float time_divider)
        {
            // default 
            time_unit = "μs";
            time_divider = 1.0f;

            // see if it can be scaled to seconds
            if (scan_time > 1000000.0)
            {
                time_unit = "s";
                time_divider = 1000000.0f;
                return;
            }
            // The limits are strict, so exactly 1000 stays in μs with divider 1, while 1500
            // becomes ms with divider 1000 and prints as 1.5.
            if (scan_time > 1000.0)
            {
                time_unit = "ms";
                time_divider = 1000.0f;
            }
        }

        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            // One record per point, six floats each, matching the six ResultsOffset members.
            int stride = 6;
            int num_freq_points, read_ofs;

            float time_divider = 1.0f;

            gd = new GraphPlotData();

            // Starts from the total carried in the settings so the count keeps growing across
            // calls; the points from this batch are added further down.
            gd.NumTotalResults = gs.NumTotalResults;

            string xAxisHeader;
            // Options are rebuilt from the sequence on every call, so a warning or error feedback
            // from parsing is set again each time.
            BodyImpedanceMeasurementOptions options = GetOptionsFromSequenceSpec(gs.Sequence) as BodyImpedanceMeasurementOptions;

            gd.WindowSize = 0;
            gd.MinimumX = 0;

            gd.CreateInfoPanelItems(
                new string[] {
                    "Acquired Samples",
                    "Magnitude (Ω)", 
                    "Phase",
                    "Frequency (Hz)"});

            // Integer division drops a trailing partial record: 20 values give 3 points, and the
            // last 2 values are never read.
            num_freq_points = (gs.FirmwareResults.Count / stride);

            if (options.SweepEn != 0)
            {
                // With a sweep, the x range runs up to the stop frequency, while MinimumX stays 0.
                gd.WindowSize = options.SweepStop;
                xAxisHeader = "Frequency (Hz)";
            }
            else
            {
                double sample_period = 1;

                // The sample period is taken from the first record only, and it stays 1 if not
                // even one whole record has arrived.
                if (gs.FirmwareResults.Count >= 6)
                {
                    sample_period = gs.FirmwareResults[(int)ResultsOffset.SamplePeriod];
                }

                // A point count of -1 means a run with no set end, so the window is a fixed
                // 10,000,000 μs instead of a product of points and period.
                if (options.NumOfData == -1)
                {
                    // continuous run - keep the last 10 seconds
                    gd.WindowSize = 10 * 1000000;
                }
                else
                {
                    // Example: 200 points with a sample period of 50 μs give 10,000 μs, which the
                    // scaling below shows as 10 ms.
                    gd.WindowSize = (options.NumOfData * sample_period);
                }

                string time_unit = "μs";

                // The divider found here is also applied to every sample time in the loop, so the
                // x values share the window's unit.
                ScaleTimeUnitsToWindowSize(gd.WindowSize, out time_unit, out time_divider);

                gd.WindowSize /= time_divider;
                xAxisHeader = String.Format(" Time ({0})", time_unit);
            }

            // An unknown graph ID throws before any rows are created or filled, and the per-point
            // switch below relies on this to cover every ID that can reach it.
            switch (gs.GraphID)
            {
                case "Body Z (Mag+Phase)":
                    gd.CreateValueItems(
                        new string[] { xAxisHeader, "Magnitude (Ω)", "Phase" },
                        num_freq_points);
                    break;
                case "Body Z (Mag)":
                    gd.CreateValueItems(
                        new string[] { xAxisHeader, "Magnitude (Ω)" },
                        num_freq_points);
                    break;
                case "Body Z (Phase)":
                    gd.CreateValueItems(
                        new string[] { xAxisHeader, "Phase" },
                        num_freq_points);
                    break;
                default:
                    throw new ArgumentException(gs.GraphID);
            }
            
            if (num_freq_points > 0)
            {
                // These values are declared outside the loop so that, after it ends, they still
                // hold the last record for the info panel.
                float magnitude = 0f, phase = 0, frequency = 0f, sample_time = 0f;
                for (int xx = 0; xx < num_freq_points; xx++)
                {
                    read_ofs = (xx * stride);
                    magnitude = gs.FirmwareResults[read_ofs + (int)ResultsOffset.Magnitude];
                    phase = gs.FirmwareResults[read_ofs + (int)ResultsOffset.Phase];
                    frequency = gs.FirmwareResults[read_ofs + (int)ResultsOffset.Frequency];
                    sample_time = gs.FirmwareResults[read_ofs + (int)ResultsOffset.Time];

                    float x_value;
                    if (options.SweepEn != 0)
                    {
                        x_value = frequency;
                    }
                    else
                    {
                        // Sample times from the firmware are taken to be in μs and divided by the
                        // same factor as the window, so 2,500,000 μs shows as 2.5 when the unit is
                        // s.
                        x_value = sample_time / time_divider;
                    }

                    switch (gs.GraphID)
                    {
                        case "Body Z (Mag+Phase)":
                            gd.UpdateValueItem(new float[] { x_value, magnitude, phase }, xx);
                            break;
                        case "Body Z (Mag)":
                            gd.UpdateValueItem(new float[] { x_value, magnitude }, xx);
                            break;
                        case "Body Z (Phase)":
                            gd.UpdateValueItem(new float[] { x_value, phase }, xx);
                            break;
                    }
                }

                // With 300 already counted and 20 new points, the panel shows 320, or "320 / 500"
                // when 500 points were requested.
                gd.NumTotalResults += num_freq_points;

                // update the screen
                if(options.NumOfData == -1)
                {
                    gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
                }
                else
                {
                    gd.UpdateInfoPanelItem("Acquired Samples",
                                       String.Format("{0} / {1}", gd.NumTotalResults.ToString(), options.NumOfData.ToString()));
                }
                

                // The panel shows only the most recent record's values, not an average over the
                // batch.
                gd.UpdateInfoPanelItem("Magnitude (Ω)", magnitude.ToString("0.000"));
                gd.UpdateInfoPanelItem("Phase", phase.ToString("0.000"));
                gd.UpdateInfoPanelItem("Frequency (Hz)", frequency.ToString("0"));
            }
        }


        /// <summary>
        /// Starts from the default options and overrides them with each value found in the
        /// sequence's steps. Fields the sequence does not mention keep their defaults.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            BodyImpedanceMeasurementOptions options = new BodyImpedanceMeasurementOptions();

            if (sequenceSpec != null)
            {
                // Only steps named "Body Impedance" are read; steps with any other name are
                // skipped without feedback.
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    switch (step.StepName)
                    {
                        case "Body Impedance":
                            {
                                foreach (SubToolValues stepVals in step.StepValues)
                                {
                                    {
                                        switch (stepVals.SubToolName)
                                        {
                                            case "Sample Rate":
                                                // The Parse calls throw a FormatException on text
                                                // that is not a number, so one bad value stops the
                                                // whole method and no options are returned.
                                                options.BiaODR = float.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Internal RTIA Selection":
                                                options.HstiaRtiaSel = uint.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Transimpedance Amplifier Capacitance":
                                                options.CtiaSel = uint.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Calibration Resistor":
                                                // The text is parsed as a float and cut down through
                                                // uint, so "10000.7" is stored as 10000 even though
                                                // RcalVal itself is a float.
                                                options.RcalVal = (uint)float.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Start Frequency":
                                                options.SweepStart = float.Parse(stepVals.SubToolUIValue);
                                                options.SinFreq = float.Parse(stepVals.SubToolUIValue);
                                                break;
                                            case "Stop Frequency":
                                                options.SweepStop = float.Parse(stepVals.SubToolUIValue);
                                                break;
                                            case "Points":
                                                // The value is parsed as a double and truncated
                                                // toward zero, so "12.9" gives 12; a result of 0 is
                                                // raised to 1, while -1 passes through and means a
                                                // continuous run.
                                                options.NumOfData = ((int)(double.Parse(stepVals.SubToolUIValue)));
                                                if(options.NumOfData == 0) options.NumOfData++; // set at least 1 point
                                                break;
                                            case "Logarithmic":
                                                // SweepPoints copies NumOfData as it stands when
                                                // this entry is reached. If "Points" comes later in
                                                // the step, SweepPoints keeps 100, taken from the
                                                // default of -1.
                                                if (stepVals.SubToolValue == "1")
                                                {
                                                    options.SweepLog = 1;
                                                    
                                                    if(options.NumOfData > 0)
                                                    {
                                                        options.SweepPoints = (uint)options.NumOfData;
                                                    }
                                                    else
                                                    {
                                                        options.SweepPoints = 100; // 'infinite' setting
                                                    }
                                                }
                                                else
                                                {
                                                    options.SweepLog = 0;
                                                }
                                                break;
                                            case "Power Mode":
                                                options.PwrMod = uint.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Filter Level":
                                                // One number packs three byte-wide settings: bits
                                                // 0–7 go to the sinc2 setting, bits 8–15 to the
                                                // sinc3 setting and bits 16–23 to DftSrc. For
                                                // example, 0x010200 gives 0, 2 and 1.
                                                options.ADCSinc2Osr = uint.Parse(stepVals.SubToolValue) & 0xff;
                                                options.ADCSinc3Osr = (uint.Parse(stepVals.SubToolValue) >> 8) & 0xff;
                                                options.DftSrc = (uint.Parse(stepVals.SubToolValue) >> 16) & 0xff;
                                                break;
                                            case "Hanning Window":
                                                if (stepVals.SubToolValue == "1")
                                                {
                                                    options.HanWinEn = 1;
                                                }
                                                else
                                                {
                                                    options.HanWinEn = 0;
                                                }
                                                break;
                                            case "DFT Number":
                                                options.DftNum = uint.Parse(stepVals.SubToolValue);
                                                break;
                                            case "Amplitude":
                                                // The bias voltage is reset to its default each time
                                                // an amplitude is given, and only the peak-to-peak
                                                // value comes from the sequence.
                                                options.BiasVolt = -0.0f;
                                                options.DacVoltPP = float.Parse(stepVals.SubToolUIValue);
                                                break;
                                            case "Enable":
                                                if (stepVals.SubToolValue == "1")
                                                {
                                                    options.SweepEn = 1;
                                                }
                                                else
                                                {
                                                    options.SweepEn = 0;
                                                }
                                                break;
                                            case "PGA Gain Select":
                                                options.ADCPgaGain = uint.Parse(stepVals.SubToolValue);
                                                break;
                                            default:
                                                // Each unrecognised entry replaces the previous
                                                // feedback, so only the last one is kept and parsing
                                                // continues with the next entry.
                                                FeedbackOfActions = new Feedback()
                                                {
                                                    FeedbackType = FeedBackType.Warning,
                                                    FeedbackMessage = "I don't understand \"" + stepVals.SubToolName + "\" in \"" + step.StepName + "\" with value (" + stepVals.SubToolValue+ ")(" + stepVals.SubToolUIValue + ").",
                                                };
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                // Without a sequence, the caller still gets the defaults, along with error
                // feedback.
                this.FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Error, FeedbackMessage = "No sequence was available." };
            }

            return options;
        }
    }
}
