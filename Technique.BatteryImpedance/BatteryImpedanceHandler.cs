/*
 * Turns the flat list of floats from the firmware into plot columns and info-panel text for
 * battery impedance graphs, and builds the measurement options for this technique from a sequence.
 * GetGraphData splits the results into six-value samples and picks the columns from the graph ID.
 * It fills one row per sample and then scales the x-axis window. It reads the options through
 * GetOptionsFromSequenceSpec, so each call parses the sequence again and may set
 * FeedbackOfActions. The minimum, maximum and first-call flag live on the instance, so the
 * autoscaled range for the frequency and Nyquist graphs keeps growing across successive calls on
 * the same handler.
 */
using System;
using System.Collections.Generic;
using Technique.Common;
using SequenceSpec;


namespace Technique.BatteryImpedance
{
    public  class BatteryImpedanceHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Position of each value within one sample's block of firmware results. TotalResults (6)
        /// is the block length, so field f of sample i sits at i * 6 + f; for example, sample 2's
        /// Time is at index 15.
        /// </summary>
        public enum ResultsOffset
        {
            Real = 0,
            Imaginary,
            Frequency,

            Time,
            SampleNo,
            SamplePeriod,
            TotalResults

        };

        /// <summary>
        /// Min value 
        /// </summary>
        private double minReal;

        /// <summary>
        /// Max value
        /// </summary>
        private double maxReal;

        /// <summary>
        /// True until the autoscale step first sees a non-NaN x value. That value then seeds both
        /// minReal and maxReal instead of their starting 0, so the tracked range does not have to
        /// include zero.
        /// </summary>
        private bool initialCall;

        public BatteryImpedanceHandler() {
            minReal = 0;
            maxReal = 0;
            initialCall = true;
        }



        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            int tot_num_of_rslts_per_sample = (int)ResultsOffset.TotalResults;
            // Integer division drops any trailing partial sample; for example, 20 values give 3
            // samples and the last 2 values are ignored.
            int number_of_chunks_received = (gs.FirmwareResults.Count / tot_num_of_rslts_per_sample);
            int offset;
            

            // create graph plot data based on items already on the generic base...
            gd = new GraphPlotData();
            // Starts from the running total held by the settings; near the end it is raised by
            // this batch's sample count, but only when the batch is non-empty.
            gd.NumTotalResults = gs.NumTotalResults;
            
            // GetOptionsFromSequenceSpec below returns a new options object, filled with defaults
            // when the sequence is null.
            BatteryImpedanceMeasurementOptions st = GetOptionsFromSequenceSpec(gs.Sequence) as BatteryImpedanceMeasurementOptions;
            // Firmware times are shown in microseconds unless the switch below picks a larger
            // unit; the same divisor then scales both the window and every sample time.
            string time_units = "μs";
            string time_label;
            float time_units_div = 1;

            List<string> infoPanelItems = new List<string>();
			
            infoPanelItems.Add("Real (mΩ)");
            infoPanelItems.Add("Imaginary");

            gd.CreateInfoPanelItems(new[] { "Acquired Samples", "Real (mΩ)", "Imaginary", "Frequency (Hz)" });
            gd.CreateValueItems(infoPanelItems.ToArray(), number_of_chunks_received);

            
            double sample_period = 0;
            // The sample period is read only from the first sample's block. With no complete
            // sample it stays 0, which makes a fixed-count window 0.
            if (gs.FirmwareResults.Count >= tot_num_of_rslts_per_sample)
            {
                sample_period = gs.FirmwareResults[(int)ResultsOffset.SamplePeriod];                
            }
            // window size depends on the number of data
            if (st.NumOfData == -1)
            {
                // A point count of -1 means no fixed sample count, so a 10,000,000 μs window is
                // used; the unit switch below shows it as 10 s.
                gd.WindowSize = 10000000;
            }
            else
            {
                // For example, 100 points at a period of 20,000 μs give 2,000,000, which the
                // switch below shows as 2 s.
                gd.WindowSize = st.NumOfData * sample_period;               
            }

            //switch time units
            if(gd.WindowSize > 1000000)
            {
                time_units = "s";
                time_units_div = 1000000;
            }else if (gd.WindowSize > 1000)
            {
                time_units = "ms";
                time_units_div = 1000;
            }
            // Windows over 1,000,000 μs are shown in seconds and windows over 1,000 μs in
            // milliseconds; for example, 5,000 μs becomes 5 ms.
            gd.WindowSize /= time_units_div;
            time_label = string.Format(" Time ({0})", time_units);

            // Chooses column names by graph ID. An unrecognised ID creates no graph-specific
            // columns, and the loop below writes no rows for it, so lastReal stays 0.
            switch (gs.GraphID)
            {
                case "Battery Z (Mag+Phase)":
                    gd.CreateValueItems(new string[] { time_label, "Magnitude (Ω)", "Phase" }, number_of_chunks_received);
                    break;
                case "Battery Z (Mag)":
                    gd.CreateValueItems(new string[] { time_label, "Magnitude (Ω)" }, number_of_chunks_received);
                    break;
                case "Battery Z (Phase)":
                    gd.CreateValueItems(new string[] { time_label, "Phase" }, number_of_chunks_received);
                    break;
                case "Battery Z (Freq)":
                    gd.CreateValueItems(new string[] { "Frequency (Hz)", "Real (mΩ)" }, number_of_chunks_received);
                    break;
                case "Nyquist":
                    gd.CreateValueItems(new string[] { "Real (mΩ)", "Imaginary" }, number_of_chunks_received);
                    break;
            }

            if (number_of_chunks_received > 0)
            {
                float magnitude;
                float phase;
                float lastReal = 0;
                float real = 0;
                float imaginary = 0;
                float frequency = 0;
                for (int i = 0; i < number_of_chunks_received; i++)
                {
                    offset = i * tot_num_of_rslts_per_sample;
                    real = gs.FirmwareResults[offset + (int)ResultsOffset.Real];
                    imaginary = gs.FirmwareResults[offset + (int)ResultsOffset.Imaginary];
                    frequency = gs.FirmwareResults[offset + (int)ResultsOffset.Frequency];
                    float time;
                   
                    // Length of the complex impedance; for example, real 3 and imaginary 4 give 5.
                    magnitude = (float)Math.Sqrt(Math.Pow(real,2)+Math.Pow(imaginary,2));
                    // Phase in radians from the arctangent of the negated imaginary part over the
                    // real part, so it lies between -π/2 and π/2. A real part of 0 gives ±π/2, and
                    // both parts at 0 give NaN.
                    phase = (float)Math.Atan(-imaginary/real);

                    // Divided by the same factor as the window, so the points use the axis units.
                    time = gs.FirmwareResults[offset + (int)ResultsOffset.Time] / time_units_div;              

                    switch (gs.GraphID)
                    {
                        case "Battery Z (Mag+Phase)":
                            gd.UpdateValueItem(new float[] { time, magnitude , phase }, i);
                            // lastReal ends up holding the x value of the batch's last sample, in
                            // the graph's own x unit. Only that one value feeds the autoscale step
                            // below.
                            lastReal = time;
                            break;
                        case "Battery Z (Mag)":
                            gd.UpdateValueItem(new float[] { time, magnitude }, i);
                            lastReal = time;
                            break;
                        case "Battery Z (Phase)":
                            gd.UpdateValueItem(new float[] { time, phase }, i);
                            lastReal = time;
                            break;
                        case "Battery Z (Freq)":
                            gd.UpdateValueItem(new float[] { frequency, real }, i);
                            lastReal = frequency;
                            break;
                        case "Nyquist":
                            gd.UpdateValueItem(new float[] { real, imaginary }, i);
                            lastReal = real;
                            break;
                    }
                }

                // Time graphs keep the window derived from the sample count; the frequency and
                // Nyquist graphs are rescaled here.
                switch (gs.GraphID)
                {
                    case "Battery Z (Mag+Phase)":
                    case "Battery Z (Mag)":
                    case "Battery Z (Phase)":
                        break;
                    case "Battery Z (Freq)":
                    case "Nyquist":
                        // With the sweep off, and always for Nyquist, the x range is tracked
                        // across calls. With the sweep on, the frequency graph's window is set to
                        // the sweep's stop frequency.
                        if (st.SweepEn == 0 || gs.GraphID.Equals("Nyquist"))                       
                        {
                            //we do not have the frequency sweep results when (SweepEn == false) or nyquist mode
                            if (!float.IsNaN(lastReal))
                            {
                                // NaN was skipped above because a NaN seed would never compare
                                // greater or smaller and would freeze the range.
                                if (initialCall)
                                {
                                    initialCall = false;
                                    minReal = lastReal;
                                    maxReal = lastReal;
                                }
                                if (minReal > lastReal) minReal = lastReal;
                                if (maxReal < lastReal) maxReal = lastReal;

                                //window size as autoscale
                                if (minReal == maxReal)
                                {
                                    // A single x value would give a zero-width window, so a
                                    // 10-unit window is centred on it; for example, min and max of
                                    // 5 give MinimumX 0.
                                    gd.WindowSize = 10;
                                    gd.MinimumX = minReal - (gd.WindowSize / 2);
                                }
                                else
                                {
                                    // Otherwise the window spans exactly the observed range; for
                                    // example, 2 to 7 gives MinimumX 2 and width 5.
                                    gd.WindowSize = maxReal - minReal;
                                    gd.MinimumX = minReal;
                                }                                
                            }
                        }
                        else
                        {
                            //define window size equals to the frequency sweep
                            gd.WindowSize = st.SweepStop;
                        }
                        break;
                }

                // Adds this batch to the running total copied from the settings at the start.
                gd.NumTotalResults += number_of_chunks_received;
                string totalSamples = gd.NumTotalResults.ToString();
                // A fixed count is shown as acquired over requested, such as "40 / 100". A count
                // of -1 shows only the acquired number.
                if (st.NumOfData != -1)
                {
                    totalSamples += string.Format(" / {0}", st.NumOfData.ToString());
                }
                gd.UpdateInfoPanelItem("Acquired Samples", totalSamples);
                // The panel shows the last sample's values: three decimals for real and imaginary,
                // whole hertz for frequency.
                gd.UpdateInfoPanelItem("Real (mΩ)", real.ToString("0.000"));
                gd.UpdateInfoPanelItem("Imaginary", imaginary.ToString("0.000"));
                gd.UpdateInfoPanelItem("Frequency (Hz)", frequency.ToString("0"));
            }            
        }

        /// <summary>
        /// Starts from the option defaults and overrides them from every step named "Battery
        /// Impedance"; steps with other names are skipped without feedback. Values go through
        /// float.Parse and Convert.ToInt32, which throw on text they cannot parse, so one bad value
        /// stops the whole build.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            BatteryImpedanceMeasurementOptions soptions = new BatteryImpedanceMeasurementOptions();
			if (sequenceSpec != null)
            {
                foreach (SequenceSpec.SequenceStep st in sequenceSpec.SequenceSteps)
                {
                    if (st.StepName == "Battery Impedance")
                    {
                        foreach (SequenceSpec.SubToolValues sv in st.StepValues)
                        {
                            switch (sv.SubToolName)
                            {
                                case "Start Frequency":
                                    // The start frequency serves as both the sweep start and the
                                    // single sine frequency.
                                    soptions.SweepStart = float.Parse(sv.SubToolUIValue);
                                    soptions.SinFreq = float.Parse(sv.SubToolUIValue);
                                    break;
                                case "Points":
                                    // The count is parsed as a float and then truncated, so "12.7"
                                    // gives 12.
                                    soptions.NumOfData = (int)float.Parse(sv.SubToolUIValue);
                                    if (soptions.NumOfData == 0) soptions.NumOfData++;  // Handle corner case
                                    break;
                                case "AC Amplitude":
                                    soptions.ACVoltPP = float.Parse(sv.SubToolUIValue);
                                    break;
                                case "DC Bias":
                                    soptions.DCVolt = float.Parse(sv.SubToolUIValue);
                                    break;
                                case "Enable":             
                                    // SweepPoints copies NumOfData as it stands when this entry is
                                    // read, so entry order matters. If Enable comes before Points,
                                    // NumOfData is still -1 and both become 100; a later Points
                                    // entry then changes NumOfData but leaves SweepPoints at 100.
                                    if (sv.SubToolValue == "1")
                                    {
                                        soptions.SweepEn = 1;
                                        if (soptions.NumOfData > 0)
                                        {
                                            soptions.SweepPoints = (uint)soptions.NumOfData;
                                        }
                                        else
                                        {
                                            soptions.SweepPoints = 100;
                                            soptions.NumOfData = 100;
                                        }
                                    }
                                    else
                                    {
                                        // With the sweep off, the point counts keep their values,
                                        // so an unset count stays -1 and the graph uses its
                                        // open-ended window.
                                        soptions.SweepEn = 0;
                                    }
                                    break;
                                case "Stop Frequency":
                                    soptions.SweepStop = float.Parse(sv.SubToolUIValue);
                                    break;
                                case "Logarithmic":
                                    // Same order dependence as Enable, but a missing point count
                                    // sets only SweepPoints to 100 and leaves NumOfData unchanged.
                                    if (sv.SubToolValue == "1")
                                    {
                                        soptions.SweepLog = 1;
                                        if (soptions.NumOfData > 0)
                                        {
                                            soptions.SweepPoints = (uint)soptions.NumOfData;
                                        }
                                        else
                                        {
                                            soptions.SweepPoints = 100;
                                        }
                                    }
                                    else
                                    {
                                        soptions.SweepLog = 0;
                                    }
                                    break;
                                case "Calibration Resistor":
                                    // Reads the stored value rather than the UI text and keeps the
                                    // converted integer in a float property.
                                    soptions.RcalVal = Convert.ToInt32(sv.SubToolValue);
                                    break;
                                default:
                                    // Each unknown entry replaces the previous feedback, so only
                                    // the last one is reported; parsing goes on with the remaining
                                    // entries.
                                    FeedbackOfActions = new Utilities.Feedback.Feedback {
                                        FeedbackType = Utilities.Feedback.FeedBackType.Warning,
                                        FeedbackMessage = "I don't understand \"" + sv.SubToolName + "\" in \"" + st.StepName + "\" with value (" + sv.SubToolValue + ")(" + sv.SubToolUIValue + ").",
                                    };
                                    
                                    break;
                            }
                        }                      
                    }
                }
            }
            else
            {
                // A null sequence reports an error but still returns the default options.
                FeedbackOfActions = new Utilities.Feedback.Feedback {
                    FeedbackType = Utilities.Feedback.FeedBackType.Error,
                    FeedbackMessage = "No sequence was available.",
                };
            }

            return soptions;
        }
    }
}
