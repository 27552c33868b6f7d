/*
 * Turns a test sequence's three-wire impedance step into a typed options object, serializes it
 * into a byte payload for the device, and converts the flat list of doubles the device returns
 * into plot columns and info-panel text. ThreeWireImpedanceHandler.GetOptionsFromSequenceSpec
 * walks the step's subtools and fills a ThreeWireImpedanceMeasurementOptions, whose Encode appends
 * one 4-byte field after another behind the base header. GetGraphData calls that same parser on
 * the plot settings' sequence, then reads the firmware results in records of six values per
 * sample. Two field layouts coexist: the handler's variant decides which subtool names are parsed,
 * and the options object it builds takes that variant to decide its size and encoding.
 * The handler also keeps the Nyquist real-axis range across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Technique.Common;
using Utilities.Feedback;
using SequenceSpec;


namespace Technique.ThreeWireImpedance
{
    /// <summary>
    /// Enum that SequenceSpec steps definition and the data offset from densedata.results 
    /// </summary>
    public enum TechniqueVariant
    {
        /// <summary>
        /// MVDL ThreeWireImpedance implementation
        /// </summary>
        AD5940Basic = 0,
        /// <summary>
        /// Default
        /// </summary>
        MeasureWare
    }

    /// <summary>
    /// Firmware results arrive as a flat list in which every sample takes
    /// ResultsOffset.TotalResults (6) consecutive values, ordered as the ResultsOffset members;
    /// GetGraphData uses that count as the stride and the other members as offsets within a record.
    /// </summary>
    public class ThreeWireImpedanceHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Enum that defines the data offset from densedata.results 
        /// </summary>
        public enum ResultsOffset { Magnitude = 0, Phase, Frequency, Time, SampleNo, SamplePeriod, TotalResults };
        /// <summary>
        /// Selects which set of subtool names GetOptionsFromSequenceSpec recognises; it is fixed
        /// for the lifetime of the handler.
        /// </summary>
        private TechniqueVariant variant;
        /// <summary>
        /// Smallest and largest Nyquist real component seen by this instance over all GetGraphData
        /// calls, so the x range only grows as data arrives.
        /// </summary>
        private double minReal, maxReal;
        /// <summary>
        /// True until the first Nyquist point has been processed; that point seeds minReal and
        /// maxReal so the starting 0 values are not treated as data.
        /// </summary>
        private bool initialCall;

        public ThreeWireImpedanceHandler()
        {
            // The application setting is a long; its shown default of 0 maps to
            // TechniqueVariant.AD5940Basic, so this constructor uses that variant unless the
            // configuration overrides it.
            variant = (TechniqueVariant)Properties.Settings.Default.TechniqueVariant;
            minReal = maxReal = 0;
            initialCall = true;
        }

        /// <summary>
        /// Lets the caller choose the variant instead of reading the setting; the Nyquist range
        /// state starts empty, as in the default constructor.
        /// </summary>
        public ThreeWireImpedanceHandler(TechniqueVariant variant)
        {
            this.variant = variant;
            minReal = maxReal = 0;
            initialCall = true;
        }

        /// <summary>
        /// Builds the plot columns and info-panel text for one batch of firmware results. It parses
        /// the options from gs.Sequence on every call, picks axis labels from gs.GraphID and the
        /// sweep flag, then copies each complete sample record into PlotValues. gd.NumTotalResults
        /// is the running count carried in gs plus this batch's sample count.
        /// </summary>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            //populate the gd based on the contents of gs;
            int s, i;
            string samplesText;

            // These are not reset inside the loop, so after it they hold the last sample's
            // magnitude, phase and frequency, which the info panel displays.
            double magnitude = 0, phase = 0;
            double real = 0, imag = 0;
            double frequency = 0;

            double timestamp = 0;//earliest timestamp

            // Divisor that turns raw timestamps and the window width into the unit shown on the
            // time axis; it stays 1 for microseconds.
            double timeConvFactor = 1;
            // Axis labels in column order: index 0 is the x axis and later entries are the y
            // series; PlotValues is indexed in the same order.
            List<string> unit = new List<string>();

            double sampleDuration = 0;

            int resOffLen = (int)ResultsOffset.TotalResults;
            // Number of complete sample records; integer division drops a trailing partial record.
            // Example: 20 values give 20 / 6 = 3 samples, and the last 2 values are not plotted.
            int size = gs.FirmwareResults.Count / resOffLen;
            // The sample period is taken from the first record only and stays 0 when no full
            // record has arrived.
            if (gs.FirmwareResults.Count >= resOffLen)
            {
                sampleDuration = gs.FirmwareResults[(int)ResultsOffset.SamplePeriod];
            }

            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 0; //set to number of samples. This will be revised below.
            gd.MinimumX = 0;

            // Options are rebuilt from the sequence on each call, so any parse warning or error is
            // set on FeedbackOfActions again every time the graph refreshes.
            ThreeWireImpedanceMeasurementOptions options = GetOptionsFromSequenceSpec(gs.Sequence) as ThreeWireImpedanceMeasurementOptions;


            // Y-axis labels are added first; the x-axis label is inserted at index 0 below once
            // the sweep mode is known. An unrecognised GraphID leaves the list empty.
            switch (gs.GraphID)
            {
                case "Impedance (Mag+Phase)":
                    unit.Add("Magnitude (Ω)");
                    unit.Add("Phase");
                    break;
                case "Impedance (Mag)":
                    unit.Add("Magnitude (Ω)");
                    break;
                case "Impedance (Phase)":
                    unit.Add("Phase");
                    break;
                case "Nyquist":
                    unit.Add("Imaginary");
                    break;
                default:
                    //unknown name. do not proceed further.
                    break;
            }

            // The info panel always gets these four items, whatever the graph type; they are
            // filled only when at least one sample arrived.
            gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Magnitude (Ω)",
                "Phase", "Frequency (Hz)" });

            // In a sweep the x axis is frequency, so the window width is the stop frequency in Hz
            // rather than a time span.
            if (options.SweepEn != 0)
            {
                gd.WindowSize = options.SweepStop;
                switch (gs.GraphID)
                {
                    case "Impedance (Mag+Phase)":
                    case "Impedance (Mag)":
                    case "Impedance (Phase)":
                        unit.Insert(0, "Frequency (Hz)");
                        break;
                    case "Nyquist":
                        unit.Insert(0, "Real (Ω)");
                        break;
                    default:
                        //unknown name. do not proceed further.
                        break;
                }               
            }
            else
            {

                // NumOfData of -1 means continuous sampling, so a fixed large window is used;
                // otherwise the window spans the requested sample count times the sample period,
                // in microseconds.
                if (options.NumOfData == -1)
                {
                    gd.WindowSize = 10000000;
                }
                else
                {
                    gd.WindowSize = options.NumOfData * sampleDuration;

                }

                string timeUnit = "μs";
                // Picks the largest unit that keeps the window above 1. Example: 100 samples with
                // a period of 50000 give 5,000,000, which is over 1E6, so the axis is in seconds
                // and the window becomes 5; the continuous case of 10000000 becomes 10 s.
                if (gd.WindowSize > 1E6)
                {
                    timeUnit = "s";
                    timeConvFactor = 1E6;
                }
                else if (gd.WindowSize > 1E3)
                {
                    timeUnit = "ms";
                    timeConvFactor = 1E3;
                }
                // The window width is divided once here, and each timestamp is divided by the same
                // factor in the loop, so both share one unit.
                gd.WindowSize /= timeConvFactor;
                switch (gs.GraphID)
                {
                    case "Impedance (Mag+Phase)":
                    case "Impedance (Mag)":
                    case "Impedance (Phase)":
                        unit.Insert(0, string.Format("Time ({0})", timeUnit));
                        break;
                    case "Nyquist":
                        // Nyquist plots real against imaginary in both modes, so the time unit
                        // chosen above does not apply to its axes.
                        unit.Insert(0, "Real (Ω)");
                        break;
                    default:
                        //unknown name. do not proceed further.
                        break;
                }
            }

            // Creates one column per label, each sized for this batch; the loop below writes
            // column k as the k-th label. With no recognised GraphID there are no columns and the
            // loop only reads values.
            gd.CreateValueItems(unit.ToArray(), size);
            if (size > 0)
            {
                for (i = 0; i < size; i++)
                {
                    // Start index of sample i's record; for example sample 2 begins at 12, so its
                    // phase is at 13 and its time at 15.
                    s = i * resOffLen;
                    magnitude = gs.FirmwareResults[s + (int)ResultsOffset.Magnitude];
                    phase = gs.FirmwareResults[s + (int)ResultsOffset.Phase];
                    frequency = gs.FirmwareResults[s + (int)ResultsOffset.Frequency];
                    timestamp = gs.FirmwareResults[s + (int)ResultsOffset.Time];

                    switch (gs.GraphID)
                    {
                        case "Impedance (Mag+Phase)":
                            // The x value is the sample's frequency during a sweep and its
                            // timestamp scaled to the axis unit otherwise.
                            if (options.SweepEn != 0)
                            {
                                gd.PlotValues[0][i] = frequency;
                            }
                            else
                            {
                                gd.PlotValues[0][i] = timestamp / timeConvFactor; // convert to the selected time unit
                            }
                            gd.PlotValues[1][i] = gs.FirmwareResults[s + (int)ResultsOffset.Magnitude];
                            gd.PlotValues[2][i] = gs.FirmwareResults[s + (int)ResultsOffset.Phase];
                            break;
                        case "Impedance (Mag)":
                            if (options.SweepEn != 0)
                            {
                                gd.PlotValues[0][i] = frequency;
                            }
                            else
                            {
                                gd.PlotValues[0][i] = timestamp / timeConvFactor; // convert to the selected time unit
                            }
                            gd.PlotValues[1][i] = gs.FirmwareResults[s + (int)ResultsOffset.Magnitude];
                            break;
                        case "Impedance (Phase)":
                            if (options.SweepEn != 0)
                            {
                                gd.PlotValues[0][i] = frequency;
                            }
                            else
                            {
                                gd.PlotValues[0][i] = timestamp / timeConvFactor; // convert to the selected time unit
                            }
                            gd.PlotValues[1][i] = gs.FirmwareResults[s + (int)ResultsOffset.Phase];
                            break;
                        case "Nyquist":
                            //real component = |Z| x cos(θ). imaginary component = |Z| x sin(θ)
                            double rad = 0.01745329251994329576923690768489 * (gs.FirmwareResults[s + (int)ResultsOffset.Phase]);
                            real = gs.FirmwareResults[s + (int)ResultsOffset.Magnitude] * Math.Cos(rad);
                            imag = gs.FirmwareResults[s + (int)ResultsOffset.Magnitude] * Math.Sin(rad);
                            gd.PlotValues[0][i] = real;
                            gd.PlotValues[1][i] = imag;
                            // The range state belongs to the handler instance, so it persists
                            // across calls and batches; a new handler starts a fresh range.
                            if (initialCall)
                            {
                                initialCall = false;
                                minReal = real;
                                maxReal = real;
                            }
                            if(minReal > real)
                            {
                                minReal = real;
                            }
                            if (maxReal < real)
                            {
                                maxReal = real;
                            }
                            // The x axis spans every real value seen so far, overriding the width
                            // set before the loop. Example: reals 5, 3 and 8 across calls give
                            // MinimumX 3 and a window width of 5.
                            gd.WindowSize = maxReal - minReal;
                            gd.MinimumX = minReal;
                            break;
                        default:
                            break;
                    }
                }
                // Adds this batch to the running total carried in from gs. Example: 40 earlier
                // samples plus 6 new give 46, shown as "46 / 100" when 100 points were requested.
                gd.NumTotalResults += size;

                //let's populate the required information in InfoPanelItems               
                samplesText = gd.NumTotalResults.ToString();
                // The target count is omitted for continuous sampling (-1).
                if (options.NumOfData != -1)
                {
                    samplesText += string.Format(" / {0}", options.NumOfData.ToString());
                }
                gd.UpdateInfoPanelItem("Acquired Samples", samplesText);
                // Values come from the last sample in the batch, not an average.
                gd.UpdateInfoPanelItem("Magnitude (Ω)", magnitude.ToString("0.000"));
                gd.UpdateInfoPanelItem("Phase", phase.ToString("0.000"));
                gd.UpdateInfoPanelItem("Frequency (Hz)", frequency.ToString("0"));
            }
        }

        /// <summary>
        /// Parsing the setting from sequence spec 
        /// </summary>
        /// <param name="sequenceSpec">SequenceSpec</param>
        /// <returns>MeasurementOptions</returns>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            // Starts from the constructor defaults, so any setting absent from the sequence keeps
            // its default value in the result.
            ThreeWireImpedanceMeasurementOptions impedanceOptions = new ThreeWireImpedanceMeasurementOptions(variant);
            // Only steps named exactly "Three Wire Impedance" are read; if several exist, later
            // values overwrite earlier ones.
            if (sequenceSpec != null)
            {
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    if (step.StepName == "Three Wire Impedance")
                    {
                        foreach (SubToolValues subtool in step.StepValues)
                        {
                            // The handler's variant decides which subtool names are understood;
                            // names belonging to the other variant fall to the default branch and
                            // produce a warning.
                            if (variant == TechniqueVariant.MeasureWare)
                            {
                                switch (subtool.SubToolName)
                                {
                                    case "Channel":
                                        //This is a uint embedded in the string
                                        impedanceOptions.Channel = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "Num Results (-1 = inf)":
                                        //This is value used in UI visualization.
                                        impedanceOptions.NumResults = int.Parse(subtool.SubToolValue);
                                        impedanceOptions.NumOfData = impedanceOptions.NumResults;
                                        break;
                                    case "Measure Interval":
                                        //This is value used in UI visualization.
                                        impedanceOptions.MeasurementInterval = float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Frequency":
                                        impedanceOptions.StartFreq = float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Amplitude (Pk-Pk)":
                                        impedanceOptions.AmplitudePP = float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Sensor Bias":
                                        impedanceOptions.VBias = float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Current Range":
                                        impedanceOptions.CurrentRange = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "Power Mode":
                                        impedanceOptions.PowerMode = uint.Parse(subtool.SubToolValue);
                                        break;
                                    default:
                                        // Each unknown subtool replaces FeedbackOfActions, so only
                                        // the last unrecognised name is reported; parsing
                                        // continues with the remaining subtools.
                                        this.FeedbackOfActions = new Feedback
                                        {
                                            FeedbackType = FeedBackType.Warning,
                                            FeedbackMessage = "I don't understand \"" + subtool.SubToolName + "\" in \"" + step.StepName + "\" with value (" + subtool.SubToolValue + ")(" + subtool.SubToolUIValue + ")."
                                        };
                                        break;
                                }
                            }
                            else
                            {

                                // This branch reads SubToolUIValue for the frequencies, points and
                                // amplitude, and SubToolValue for the rest; the two strings are
                                // not interchangeable here.
                                switch (subtool.SubToolName)
                                {
                                    // The start frequency is also the single-frequency excitation,
                                    // so a run without a sweep measures at this value.
                                    case "Start Frequency":
                                        impedanceOptions.SweepStart = float.Parse(subtool.SubToolUIValue);
                                        impedanceOptions.SinFreq = float.Parse(subtool.SubToolUIValue);
                                        break;
                                    case "Points":
                                        // The text is parsed as a float and truncated, so "12.7"
                                        // becomes 12.
                                        impedanceOptions.NumOfData = (int)float.Parse(subtool.SubToolUIValue);
                                        if (impedanceOptions.NumOfData == 0) //if user key in "0",treated as continue sampling
                                        {                                    //  convert to "-1" to instruct FW to do continue sampling
                                            impedanceOptions.NumOfData = -1;
                                        }
                                        break;
                                    case "Amplitude":
                                        // BiasVolt is set to negative zero whenever an amplitude
                                        // is given, the same value as the constructor's default.
                                        impedanceOptions.BiasVolt = -(float)0.0;
                                        impedanceOptions.DacVoltPP = float.Parse(subtool.SubToolUIValue);
                                        break;
                                    case "Enable":
                                        // SweepPoints copies NumOfData as parsed so far, so it
                                        // reflects "Points" only if that subtool comes earlier in
                                        // the step; otherwise, or when points are continuous (-1),
                                        // both become 100. A later "Points" entry then changes
                                        // NumOfData but not SweepPoints.
                                        if (subtool.SubToolValue == "1")
                                        {
                                            impedanceOptions.SweepEn = 1;
                                            if (impedanceOptions.NumOfData > 0) impedanceOptions.SweepPoints = (uint)impedanceOptions.NumOfData;
                                            else { impedanceOptions.SweepPoints = 100; impedanceOptions.NumOfData = 100; }
                                        }
                                        else
                                        {
                                            impedanceOptions.SweepEn = 0;
                                        }

                                        break;
                                    case "Stop Frequency":
                                        impedanceOptions.SweepStop = float.Parse(subtool.SubToolUIValue);
                                        break;
                                    case "Logarithmic":
                                        // Enabling logarithmic spacing applies the same
                                        // point-count rule as Enable, so either flag alone sets
                                        // SweepPoints.
                                        if (subtool.SubToolValue == "1")
                                        {
                                            impedanceOptions.SweepLog = 1;
                                            if (impedanceOptions.NumOfData > 0) impedanceOptions.SweepPoints = (uint)impedanceOptions.NumOfData;
                                            else { impedanceOptions.SweepPoints = 100; impedanceOptions.NumOfData = 100; }
                                        }
                                        else
                                        {
                                            impedanceOptions.SweepLog = 0;
                                        }
                                        break;
                                    case "Power Mode":
                                        impedanceOptions.PwrMod = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "Sample Rate":
                                        impedanceOptions.ImpODR = float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Internal RTIA Selection":
                                        impedanceOptions.HstiaRtiaSel = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "Calibration Resistor":
                                        // The cast to uint drops the fraction: "10000.7" gives
                                        // 10000.
                                        impedanceOptions.RcalVal = (uint)float.Parse(subtool.SubToolValue);
                                        break;
                                    case "Filter Level":
                                        // One integer packs three byte fields in bits 0-7, 8-15
                                        // and 16-23; higher bits are ignored. Example: 0x010203
                                        // gives ADCSinc2Osr 3, ADCSinc3Osr 2 and DftSrc 1.
                                        impedanceOptions.ADCSinc2Osr = (uint.Parse(subtool.SubToolValue) & 0xFF);
                                        impedanceOptions.ADCSinc3Osr = ((uint.Parse(subtool.SubToolValue) >> 8) & 0xFF);
                                        impedanceOptions.DftSrc = ((uint.Parse(subtool.SubToolValue) >> 16) & 0xFF);
                                        break;
                                    case "Hanning Window":
                                        if (subtool.SubToolValue == "1")
                                        {
                                            impedanceOptions.HanWinEn = 1;
                                        }
                                        else
                                        {
                                            impedanceOptions.HanWinEn = 0;
                                        }
                                        break;
                                    case "DFT Number":
                                        impedanceOptions.DftNum = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "PGA Gain Select":
                                        impedanceOptions.AdcPgaGain = uint.Parse(subtool.SubToolValue);
                                        break;
                                    case "Reference Electrode":
                                        // Only the low 16 bits of the parsed value are kept.
                                        impedanceOptions.PswitchSel = uint.Parse(subtool.SubToolValue) & 0xFFFF;
                                        break;
                                    case "Counter Electrode":
                                        impedanceOptions.DswitchSel = uint.Parse(subtool.SubToolValue) & 0xFFFF;
                                        break;
                                    case "Sense Electrode":
                                        // The low 16 bits select NswitchSel and the high 16 bits
                                        // TswitchSel. Example: 0x00100010 gives 16 for both, which
                                        // also changes the excitation buffer gain, DAC gain and
                                        // DAC update rate from their defaults.
                                        impedanceOptions.NswitchSel = uint.Parse(subtool.SubToolValue) & 0xFFFF;
                                        impedanceOptions.TswitchSel = (uint.Parse(subtool.SubToolValue) >> 16) & 0xFFFF;
                                        if (impedanceOptions.NswitchSel == 16 && impedanceOptions.TswitchSel == 16)
                                        {
                                            impedanceOptions.ExcitBufGain = 1;
                                            impedanceOptions.HsDacGain = 1; // set gain for CE0 worsk (UI3.25 is the same, HsDac path gain is 1)
                                            impedanceOptions.HsDacUpdateRate = 27; //valid option 0-31, LPDAC rate is HBASE/4/(2*HsDacUpdateRate)
                                        }
                                        break;
                                    default:
                                        this.FeedbackOfActions = new Feedback
                                        {
                                            FeedbackType = FeedBackType.Warning,
                                            FeedbackMessage = "I don't understand \"" + subtool.SubToolName + "\" in \"" + step.StepName + "\" with value (" + subtool.SubToolValue + ")(" + subtool.SubToolUIValue + ")."
                                        };
                                        break;

                                }
                            }
                        }
                    }
                }
                //parse the sequence spec. the way to interpret the sequence spec is same as UI5
            }
            else
            {
                // A missing sequence is reported as an error, and the caller still receives the
                // default options.
                this.FeedbackOfActions = new Feedback
                {
                    FeedbackType = FeedBackType.Error,
                    FeedbackMessage = "No sequence was available."
                };
            }

            return impedanceOptions;
        }
    }

    /// <summary>
    /// Customize based on Technique struct from firmware
    /// </summary>
    public class ThreeWireImpedanceMeasurementOptions : MeasurementOptions
    {
        /// <summary>
        /// Variant object
        /// </summary>
        TechniqueVariant variant;

        /// <summary>
        /// Default values mirroring firmware values
        /// </summary>
        public ThreeWireImpedanceMeasurementOptions(TechniqueVariant variant) : base(MeasurementTechnique.ThreeWireImpedance)
        {
            // The handler passes its own variant, and that choice fixes both _size and the Encode
            // layout.
            this.variant = variant;
            if (variant == TechniqueVariant.MeasureWare)
            {
                // Each BitConverter.GetBytes call on a 4-byte uint, int or float adds 4, so this
                // variant adds 11 × 4 = 44 bytes to _size. Only the types matter, so the sizes can
                // be summed before the defaults below are assigned.
                _size += BitConverter.GetBytes(this.Channel).Length;
                _size += BitConverter.GetBytes(this.CurrentRange).Length;
                _size += BitConverter.GetBytes(this.NumResults).Length;
                _size += BitConverter.GetBytes(this.MeasurementInterval).Length;
                _size += BitConverter.GetBytes(this.PowerMode).Length;
                _size += BitConverter.GetBytes(this.AmplitudePP).Length;
                _size += BitConverter.GetBytes(this.VBias).Length;
                // DFTNum is a separate property from DftNum, which the other variant uses.
                _size += BitConverter.GetBytes(this.DFTNum).Length;
                _size += BitConverter.GetBytes(this.SweepEn).Length;
                _size += BitConverter.GetBytes(this.StartFreq).Length;
                _size += BitConverter.GetBytes(this.StopFreq).Length;

                // Defaults, replaced by any matching subtool during parsing.
                this.Channel = 0;//CHANNEL_0;
                this.CurrentRange = 0;//RALDAREN_AFE_CURRENT_RANGE_1p2uA;
                this.NumResults = -1;
                this.NumOfData = -1; // GetGraphData's sample count, kept equal to NumResults
                this.PowerMode = 0;//RALDAREN_AFE_POWER_MODE_LP;
                this.AmplitudePP = (float)20.0;
                this.VBias = (float)0.0;
                this.DFTNum = 12;//RALDAREN_AFE_DFT_WITH_WINDOW_4096;
                this.SweepEn = 0; //RALDAREN_AFE_SWEEP_DISABLED;
                this.StartFreq = (float)1000.0;
                this.StopFreq = (float)1000.0;
            }
            else
            {
                //Get Lengths
                _size += BitConverter.GetBytes(this.ImpODR).Length;
                // The fields listed here are the ones Encode writes for this variant, so _size
                // matches its payload: 27 fields of 4 bytes each add 108 bytes.
                _size += BitConverter.GetBytes(this.NumOfData).Length;
                _size += BitConverter.GetBytes(this.RcalVal).Length;
                _size += BitConverter.GetBytes(this.DswitchSel).Length;
                _size += BitConverter.GetBytes(this.PswitchSel).Length;
                _size += BitConverter.GetBytes(this.NswitchSel).Length;
                _size += BitConverter.GetBytes(this.TswitchSel).Length;
                _size += BitConverter.GetBytes(this.PwrMod).Length;
                _size += BitConverter.GetBytes(this.HstiaRtiaSel).Length;
                _size += BitConverter.GetBytes(this.ExcitBufGain).Length;
                _size += BitConverter.GetBytes(this.HsDacGain).Length;
                _size += BitConverter.GetBytes(this.HsDacUpdateRate).Length;
                _size += BitConverter.GetBytes(this.DacVoltPP).Length;
                _size += BitConverter.GetBytes(this.BiasVolt).Length;
                _size += BitConverter.GetBytes(this.SinFreq).Length;
                _size += BitConverter.GetBytes(this.DftNum).Length;
                _size += BitConverter.GetBytes(this.DftSrc).Length;
                _size += BitConverter.GetBytes(this.HanWinEn).Length;
                _size += BitConverter.GetBytes(this.AdcPgaGain).Length;
                _size += BitConverter.GetBytes(this.ADCSinc3Osr).Length;
                _size += BitConverter.GetBytes(this.ADCSinc2Osr).Length;
                _size += BitConverter.GetBytes(this.ADCAvgNum).Length;
                _size += BitConverter.GetBytes(this.SweepEn).Length;
                _size += BitConverter.GetBytes(this.SweepStart).Length;
                _size += BitConverter.GetBytes(this.SweepStop).Length;
                _size += BitConverter.GetBytes(this.SweepPoints).Length;
                _size += BitConverter.GetBytes(this.SweepLog).Length;

                //Set Defaults -- From HW Team as best settings overall
                this.ImpODR = (float)20.0;
                // -1 means continuous sampling; GetOptionsFromSequenceSpec also maps a "Points"
                // value of 0 to it.
                this.NumOfData = -1;
                this.RcalVal = (float)10000.0;
                this.DswitchSel = 0x10; //RALDAREN_AFE_HSSW_CE0
                this.PswitchSel = 0x0400; //RALDAREN_AFE_HSSW_SE0
                this.NswitchSel = 0x02; //RALDAREN_AFE_HSSW_RE0
                this.TswitchSel = 0x02; //RALDAREN_AFE_HSSW_RE0
                this.PwrMod = 0; //RALDAREN_AFE_IMP_LPPWR_MODE
                this.HstiaRtiaSel = 0x01; //RALDAREN_AFE_HSTIA_RTIA_1K;
                this.ExcitBufGain = 0; //RALDAREN_AFE_EXCITBUFGAIN_0P25;
                this.HsDacGain = 0; //RALDAREN_AFE_HSDACGAIN_0P2;
                this.HsDacUpdateRate = 7;//This value equals 50K HSDAC_update_Rate. Valid Option is 0 to 31
                this.DacVoltPP = (float)600.0;
                this.BiasVolt = -(float)0.0;
                this.SinFreq = (float)2400.0;
                this.DftNum = 11; //RALDAREN_AFE_DFT_POINTS_4096;
                this.DftSrc = 1; // RALDAREN_AFE_DFT_SRC_HSADC;
                this.HanWinEn = 1;
                this.AdcPgaGain = 0; ////RALDAREN_AFE_ADCPGA_GAIN_1;
                this.ADCSinc3Osr = 2;//RALDAREN_AFE_ADCSINC3OSR_2;
                this.ADCSinc2Osr = 0;//RALDAREN_AFE_ADCSINC2OSR_22;
                this.ADCAvgNum = 3;//RALDAREN_AFE_ADCAVGNUM_16;
                this.SweepEn = 0; //RALDAREN_AFE_SWEEP_DISABLED;
                // Sweep start and stop equal SinFreq by default, so an enabled sweep with no
                // frequencies given covers a single frequency.
                this.SweepStart = (float)2400.0;
                this.SweepStop = (float)2400.0;
                // Used only once a sweep is enabled; the parser replaces it at that point with
                // NumOfData or 100.
                this.SweepPoints = 10;
                this.SweepLog = 0;
            }
        }

        /// <summary>
        /// MW variables
        /// </summary>

        public uint Channel { get; set; }
        public uint CurrentRange { get; set; }
        /// <summary>
        /// -1 stands for an unlimited count, per the subtool label it is parsed from.
        /// </summary>
        public int NumResults { get; set; }
        public float MeasurementInterval { get; set; }
        public uint PowerMode { get; set; }
        public float AmplitudePP { get; set; }
        public float VBias { get; set; }
        public uint DFTNum { get; set; }
        public float StartFreq { get; set; }
        public float StopFreq { get; set; }


        //UI+ variables
        public float ImpODR { get; set; }
        /// <summary>
        /// Requested sample count, -1 meaning continuous; GetGraphData uses it for the time window
        /// and the acquired-samples text.
        /// </summary>
        public int NumOfData { get; set; }
        public float RcalVal { get; set; }
        /// <summary>
        /// The parser masks each switch selection to 16 bits before storing it here.
        /// </summary>
        public uint DswitchSel { get; set; }
        public uint PswitchSel { get; set; }
        public uint NswitchSel { get; set; }
        public uint TswitchSel { get; set; }

        public uint PwrMod { get; set; }

        public uint HstiaRtiaSel { get; set; }
        public uint ExcitBufGain { get; set; }
        public uint HsDacGain { get; set; }

        public uint HsDacUpdateRate { get; set; }
        public float DacVoltPP { get; set; }
        public float BiasVolt { get; set; }
        public float SinFreq { get; set; }

        public uint DftNum { get; set; }
        public uint DftSrc { get; set; }
        public uint HanWinEn { get; set; }
        public uint AdcPgaGain { get; set; }
        public uint ADCSinc3Osr { get; set; }
        public uint ADCSinc2Osr { get; set; }
        public uint ADCAvgNum { get; set; }
        /// <summary>
        /// Non-zero switches GetGraphData to a frequency x axis; SweepEn is encoded in both
        /// variants.
        /// </summary>
        public uint SweepEn { get; set; }
        public float SweepStart { get; set; }
        public float SweepStop { get; set; }
        public uint SweepPoints { get; set; }
        public uint SweepLog { get; set; }

        /// <summary>
        /// Encode options
        /// </summary>
        /// <returns>bytes</returns>
        public override List<byte> Encode()
        {
            // The base header comes first; the fields follow in a fixed sequence, each as 4 bytes
            // in the host's byte order (BitConverter.IsLittleEndian), with no padding or length
            // prefix.
            List<byte> bytes = base.Encode();
            // The sequence of AddRange calls fixes each field's offset in the payload, so
            // reordering, inserting or removing a call changes the layout the device receives.
            if (variant == TechniqueVariant.MeasureWare)
            {
                bytes.AddRange(BitConverter.GetBytes(this.Channel));
                bytes.AddRange(BitConverter.GetBytes(this.CurrentRange));
                bytes.AddRange(BitConverter.GetBytes(this.NumResults));
                bytes.AddRange(BitConverter.GetBytes(this.MeasurementInterval));
                bytes.AddRange(BitConverter.GetBytes(this.PowerMode));
                bytes.AddRange(BitConverter.GetBytes(this.AmplitudePP));
                bytes.AddRange(BitConverter.GetBytes(this.VBias));
                bytes.AddRange(BitConverter.GetBytes(this.DFTNum));
                bytes.AddRange(BitConverter.GetBytes(this.SweepEn));
                bytes.AddRange(BitConverter.GetBytes(this.StartFreq));
                bytes.AddRange(BitConverter.GetBytes(this.StopFreq));
            }
            else
            {
                // Writes 27 fields, 108 bytes, matching the constructor's _size sum for this
                // variant.
                bytes.AddRange(BitConverter.GetBytes(this.ImpODR));
                bytes.AddRange(BitConverter.GetBytes(this.NumOfData));
                bytes.AddRange(BitConverter.GetBytes(this.RcalVal));
                bytes.AddRange(BitConverter.GetBytes(this.DswitchSel));
                bytes.AddRange(BitConverter.GetBytes(this.PswitchSel));
                bytes.AddRange(BitConverter.GetBytes(this.NswitchSel));
                bytes.AddRange(BitConverter.GetBytes(this.TswitchSel));
                bytes.AddRange(BitConverter.GetBytes(this.PwrMod));
                bytes.AddRange(BitConverter.GetBytes(this.HstiaRtiaSel));
                bytes.AddRange(BitConverter.GetBytes(this.ExcitBufGain));
                bytes.AddRange(BitConverter.GetBytes(this.HsDacGain));
                bytes.AddRange(BitConverter.GetBytes(this.HsDacUpdateRate));
                bytes.AddRange(BitConverter.GetBytes(this.DacVoltPP));
                bytes.AddRange(BitConverter.GetBytes(this.BiasVolt));
                bytes.AddRange(BitConverter.GetBytes(this.SinFreq));
                bytes.AddRange(BitConverter.GetBytes(this.DftNum));
                bytes.AddRange(BitConverter.GetBytes(this.DftSrc));
                bytes.AddRange(BitConverter.GetBytes(this.HanWinEn));
                bytes.AddRange(BitConverter.GetBytes(this.AdcPgaGain));
                bytes.AddRange(BitConverter.GetBytes(this.ADCSinc3Osr));
                bytes.AddRange(BitConverter.GetBytes(this.ADCSinc2Osr));
                bytes.AddRange(BitConverter.GetBytes(this.ADCAvgNum));
                bytes.AddRange(BitConverter.GetBytes(this.SweepEn));
                bytes.AddRange(BitConverter.GetBytes(this.SweepStart));
                bytes.AddRange(BitConverter.GetBytes(this.SweepStop));
                bytes.AddRange(BitConverter.GetBytes(this.SweepPoints));
                bytes.AddRange(BitConverter.GetBytes(this.SweepLog));
            }

            return bytes;
        }
    }
}
