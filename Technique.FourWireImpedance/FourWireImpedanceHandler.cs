/*
 * Turns the settings of a "Four Wire Impedance" sequence step into a
 * FourWireImpedanceMeasurementOptions object, and turns flat lists of firmware results into graph
 * series and info-panel text. GetGraphData first calls GetOptionsFromSequenceSpec on the same
 * sequence, because the sweep flag, stop frequency and point count decide the x axis and the
 * window width. Results arrive as packets of six floats laid out in ResultsOffset order. Each
 * packet becomes one plotted point, whose x is its frequency when sweeping or its time otherwise.
 * Unknown settings and progress are reported through FeedbackOfActions, while unparsable numbers
 * throw.
 */
using System;
using SequenceSpec;
using Utilities.Feedback;
using Technique.Common;

namespace Technique.FourWireImpedance
{
    public class FourWireImpedanceHandler : MeasurementHandlerBase
    {
        #region Private Properties
        #endregion

        #region Enums
        /// <summary>
        /// Position of each value within one six-float result packet. GetGraphData adds these to i
        /// * 6 to index FirmwareResults, so the order here is the order in which packet values are
        /// read.
        /// </summary>
        public enum ResultsOffset
        {
            Magnitude,
            Phase,
            Frequency,
            Time,
            SampleNo,
            SamplePeriod,
        };

        #endregion

        #region Constructors
        public FourWireImpedanceHandler()
        {

        }
        #endregion

        /// <summary>
        /// Picks a display unit for a span in microseconds. Above 1,000,000 the unit is seconds
        /// with divider 1,000,000, and above 1000 it is milliseconds with divider 1000. Otherwise
        /// it stays microseconds with divider 1. Both bounds are exclusive, so exactly 1000 stays
        /// in μs. Example: 2,500,000 gives "s" and 1,000,000, and callers divide by the divider to
        /// get 2.5.
        /// </summary>
        public void ScaleTimeUnitsToWindowSize(double scan_time, out string time_unit, out float time_divider)
        {
            time_unit = "μs";
            time_divider = 1.0f;

            if (scan_time > 1000000)
            {
                time_unit = "s";
                time_divider = 1000000.0f;
            }
            else if (scan_time > 1000)
            {
                time_unit = "ms";
                time_divider = 1000.0f;
            }
        }

        #region Abstract Methods
        /// <summary>
        /// Plots the graph of four wire impedance
        /// </summary>
        /// <param name="gs">Graph plot settings</param>
        /// <param name="gd">Output graph plot data</param>

        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            // Floats per result packet, one for each of the six ResultsOffset entries.
            const int numItemsInPacket = 6;

            gd = new GraphPlotData();
            // Starts from the caller's running total. numValues is added after the loop, so the
            // Acquired Samples count accumulates across calls.
            gd.NumTotalResults = gs.NumTotalResults;
            int numValues;

            FourWireImpedanceMeasurementOptions opts = GetOptionsFromSequenceSpec(gs.Sequence) as FourWireImpedanceMeasurementOptions;

            gd.WindowSize = 0;
            gd.MinimumX = 0;

            gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Magnitude (Ω)", "Phase", "Frequency (Hz)" });

            // Integer division, so a trailing partial packet is ignored and fewer than six values
            // give zero points.
            numValues = gs.FirmwareResults.Count / numItemsInPacket;
            
            string time_unit;
            float time_divider = 1.0f;

            // Sweep mode plots against frequency. The window therefore spans up to SweepStop in
            // Hz, and time_divider stays 1.
            if (opts.SweepEn != 0)
            {
                gd.WindowSize = opts.SweepStop;
                time_unit = "Frequency (Hz)";
            }
            else
            {
                double timebase = 1;

                // The sample period comes from the first packet only. With no full packet the
                // timebase stays 1.
                if (gs.FirmwareResults.Count >= numItemsInPacket)
                {
                    timebase = gs.FirmwareResults[(int)ResultsOffset.SamplePeriod];
                }

                // NumOfData of -1 is the options' default and means an unbounded run. A fixed
                // window of 10,000,000 is used instead, which scaling turns into 10 s.
                if (opts.NumOfData == -1)
                {
                    // Infinity, set a default
                    gd.WindowSize = 10000000;
                }
                else
                {
                    // Example: 200 points with a period of 50 give 10,000, which scaling turns
                    // into a window of 10 in ms.
                    gd.WindowSize = opts.NumOfData * timebase;
                }

                ScaleTimeUnitsToWindowSize(gd.WindowSize, out time_unit, out time_divider);

                gd.WindowSize = gd.WindowSize / time_divider;

                time_unit = string.Format(" Time ({0})", time_unit);
            }

            // Any graph ID other than these three throws here, before any result is read. The
            // column labels chosen here must line up with the arrays passed to UpdateValueItem
            // below.
            switch (gs.GraphID)
            {
                case "Z (Mag+Phase)":
                    {
                        gd.CreateValueItems(new string[] { time_unit, "Magnitude (Ω)", "Phase" }, numValues);
                        break;
                    }
                case "Z (Mag)":
                    {
                        gd.CreateValueItems(new string[] { time_unit, "Magnitude (Ω)" }, numValues);
                        break;
                    }
                case "Z (Phase)":
                    {
                        gd.CreateValueItems(new string[] { time_unit, "Phase" }, numValues);
                        break;
                    }
                default: throw new ArgumentException(gs.GraphID);
            }



            // With no complete packet the series stay empty and the info panel is not updated.
            if (numValues > 0)
            {
                float magnitude = 0;
                float phase = 0;
                float freq_hz = 0;
                float time_s = 0;

                // Each pass reads one packet at offset i * 6. After the loop the four locals hold
                // the last packet's values, which feed the info panel.
                for (int i = 0; i < numValues; i++)
                {
                    int offset = i * numItemsInPacket;
                    float Zpoint;
                    magnitude = gs.FirmwareResults[offset + (int)ResultsOffset.Magnitude];
                    phase = gs.FirmwareResults[offset + (int)ResultsOffset.Phase];
                    freq_hz = gs.FirmwareResults[offset + (int)ResultsOffset.Frequency];
                    time_s = gs.FirmwareResults[offset + (int)ResultsOffset.Time];

                    if (opts.SweepEn != 0)
                    {
                        Zpoint = freq_hz;
                    }
                    else
                    {
                        // Time is divided by the same divider as the window, so the points and the
                        // axis share one unit.
                        Zpoint = time_s / time_divider;
                    }

                    switch (gs.GraphID)
                    {
                        case "Z (Mag+Phase)":
                            {
                                gd.UpdateValueItem(new float[] { Zpoint, magnitude, phase }, i);
                                break;
                            }
                        case "Z (Mag)":
                            {
                                gd.UpdateValueItem(new float[] { Zpoint, magnitude }, i);
                                break;
                            }
                        case "Z (Phase)":
                            {
                                gd.UpdateValueItem(new float[] { Zpoint, phase }, i);
                                break;
                            }
                        default:
                            { break; }
                    }
                }

                gd.NumTotalResults += numValues;

                // With a finite point count the panel shows progress as total / requested, for
                // example "150 / 200".
                if (opts.NumOfData == -1)
                {
                    // Infinite
                    gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
                }
                else
                {
                    gd.UpdateInfoPanelItem("Acquired Samples", string.Format("{0} / {1}", gd.NumTotalResults.ToString(), opts.NumOfData.ToString()));
                }
                gd.UpdateInfoPanelItem("Magnitude (Ω)", magnitude.ToString("0.000"));
                gd.UpdateInfoPanelItem("Phase", phase.ToString("0.000"));
                gd.UpdateInfoPanelItem("Frequency (Hz)", freq_hz.ToString("0"));
            }
        }


        /// <summary>
        /// Initializes data structure in FW packet which is used to send corresponding options from SW
        /// </summary>
        /// <returns>Four wire impedance measurement options</returns>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            // Starts from the constructor defaults, so any setting absent from the sequence keeps
            // its default value.
            var sbio_opts = new FourWireImpedanceMeasurementOptions();
            if (sequenceSpec != null)
            {
                // Only steps named "Four Wire Impedance" are read. If several steps match, later
                // values overwrite earlier ones.
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    if (step.StepName == "Four Wire Impedance")
                    {
                        foreach (SubToolValues subtool in step.StepValues)
                        {
                            // Each case maps one sub-tool to option fields. Some cases read
                            // SubToolValue and others read SubToolUIValue, and the Parse calls
                            // throw on text they cannot read instead of reporting feedback.
                            switch (subtool.SubToolName)
                            {
                                case "Sample Rate":
                                    sbio_opts.BiaODR = float.Parse(subtool.SubToolValue);
                                    break;
                                case "Internal RTIA Selection":
                                    sbio_opts.HstiaRtiaSel = uint.Parse(subtool.SubToolValue);
                                    break;
                                case "Transimpedance Amplifier Capacitance":
                                    sbio_opts.CtiaSel = uint.Parse(subtool.SubToolValue);
                                    break;
                                case "Calibration Resistor":
                                    sbio_opts.RcalVal = uint.Parse(subtool.SubToolValue);
                                    break;
                                // One value feeds both the sweep start and the single-tone
                                // frequency SinFreq.
                                case "Start Frequency":
                                    sbio_opts.SweepStart = float.Parse(subtool.SubToolUIValue);
                                    sbio_opts.SinFreq = float.Parse(subtool.SubToolUIValue);
                                    break;
                                case "Stop Frequency":
                                    sbio_opts.SweepStop = float.Parse(subtool.SubToolUIValue);
                                    break;
                                case "Points":
                                    // The cast truncates fractional text toward zero, so "12.7"
                                    // gives 12. Zero becomes 1, while negatives such as -1 pass
                                    // through unchanged.
                                    sbio_opts.NumOfData = (int)double.Parse(subtool.SubToolUIValue);
                                    if (sbio_opts.NumOfData == 0)
                                    {
                                        sbio_opts.NumOfData++;
                                    }
                                    break;
                                case "Logarithmic":
                                    if (subtool.SubToolValue == "1")
                                    {
                                        sbio_opts.SweepLog = 1;
                                        // SweepPoints copies NumOfData only if Points was parsed
                                        // earlier in this step with a positive value. If
                                        // Logarithmic comes first, or the count is -1, SweepPoints
                                        // is set to 100.
                                        if (sbio_opts.NumOfData > 0)
                                        {
                                            sbio_opts.SweepPoints = (uint)sbio_opts.NumOfData;
                                        }
                                        else
                                        {
                                            sbio_opts.SweepPoints = 100;
                                        }
                                    }
                                    else
                                    {
                                        sbio_opts.SweepLog = 0;
                                    }
                                    break;
                                case "Power Mode":
                                    sbio_opts.PwrMod = uint.Parse(subtool.SubToolValue);
                                    break;
                                case "Filter Level":
                                    // One packed number carries three byte fields: bits 0-7 go to
                                    // ADCSinc2Osr, bits 8-15 to ADCSinc3Osr and bits 16-23 to
                                    // DftSrc. Example: 66051 (0x010203) gives 3, 2 and 1.
                                    sbio_opts.ADCSinc2Osr = uint.Parse(subtool.SubToolValue) & 0xff;
                                    sbio_opts.ADCSinc3Osr = (uint.Parse(subtool.SubToolValue) >> 8) & 0xff;
                                    sbio_opts.DftSrc = (uint.Parse(subtool.SubToolValue) >> 16) & 0xff;
                                    break;
                                case "Hanning Window":
                                    if (subtool.SubToolValue == "1")
                                    {
                                        sbio_opts.HanWinEn = 1;
                                    }
                                    else
                                    {
                                        sbio_opts.HanWinEn = 0;
                                    }
                                    break;
                                case "DFT Number":
                                    sbio_opts.DftNum = uint.Parse(subtool.SubToolValue);
                                    break;
                                case "Amplitude":
                                    sbio_opts.BiasVolt = -0;
                                    sbio_opts.DacVoltPP = float.Parse(subtool.SubToolUIValue);
                                    break;
                                case "Enable":
                                    if (subtool.SubToolValue == "1")
                                    {
                                        sbio_opts.SweepEn = 1;
                                    }
                                    else
                                    {
                                        sbio_opts.SweepEn = 0;
                                    }
                                    break;
                                case "PGA Gain Select":
                                    sbio_opts.ADCPgaGain = uint.Parse(subtool.SubToolValue);
                                    break;                                
                                // An unknown sub-tool name sets error feedback that quotes the
                                // name, the step and both values. Parsing then carries on with the
                                // next sub-tool.
                                default:
                                    {
                                        Feedback fb = new Feedback();
                                        fb.FeedbackType = FeedBackType.FeedbackError;
                                        fb.FeedbackMessage = "I don't understand "
                                            + "\"" + subtool.SubToolName + "\" in "
                                            + "\"" + step.StepName + "\""
                                            + " with value (" + subtool.SubToolValue + ")"
                                            + "(" + subtool.SubToolUIValue + ").";
                                        FeedbackOfActions = fb;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // A null sequence yields the defaults with only debug feedback.
                FeedbackOfActions = new Feedback()
                {
                    FeedbackType = FeedBackType.FeedbackDebug,
                    FeedbackMessage = "No sequence was available."
                };
            }
            // Assigned on every path after parsing, following any error or no-sequence feedback
            // set above.
            FeedbackOfActions = new Feedback()
            {
                FeedbackType = FeedBackType.FeedbackDebug,
                FeedbackMessage = "Finished parsing of the sequence"
            };
            return sbio_opts;
        }
        #endregion
    }
}
