/*
 * Turns the flat list of firmware results for electrodermal activity into plot series and info
 * panel text, and builds the measurement options from the sequence step named "Electrodermal
 * Activity". GetGraphData first calls GetOptionsFromSequenceSpec to learn the scan length and
 * sample rate that size the impedance time window. Each sample occupies six consecutive floats
 * laid out by ResultsOffset. The handler keeps the smallest and largest real part it has seen
 * across calls, so the Nyquist x range covers every batch passed to the same instance.
 */
using System;
using Technique.Common;
using SequenceSpec;
using Utilities.Feedback;

namespace Technique.ElectrodermalActivity
{
    public class ElectrodermalActivityHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Smallest real part seen so far across all GetGraphData calls on this instance; it sets
        /// the Nyquist plot's left edge.
        /// </summary>
        private double minReal;
        private double maxReal;
        /// <summary>
        /// True until the first sample arrives, so the first real value seeds both bounds instead
        /// of the zero they start at. Without it, a range that is all positive would stretch down
        /// to 0.
        /// </summary>
        private bool initialCall;


        public ElectrodermalActivityHandler()
        {
            minReal = 0;
            maxReal = 0;
            initialCall = true;
        }

        /// <summary>
        /// Position of each value inside one sample's six-float block; TotalResults is the block
        /// length, not a field. Reordering members changes how firmware data is read.
        /// </summary>
        public enum ResultsOffset
        {
            Magnitude = 0,
            Phase,
            Frequency,
            Time,
            Real,
            Imaginary,
            TotalResults
        }

        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            int idx;

            float time, magnitude;

            double realData = 0, imagData = 0, freq = 0;


            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;

            // Re-parses the sequence on every call; only NumOfData and EDAODR are read below, to
            // size the impedance window.
            ElectrodermalActivityMeasurementOptions mo = GetOptionsFromSequenceSpec(gs.Sequence) as ElectrodermalActivityMeasurementOptions;

            //Plot the magnitude over time or the real and imaginary!
            int numToPlot = gs.FirmwareResults.Count / (int)ResultsOffset.TotalResults;

            //These values will be overwritten if there are results to plot.
            switch (gs.GraphID)
            {
                // Labels are created before any data is read, so a batch with no samples still
                // yields empty series under the right names. Unknown graph IDs get an empty panel
                // and no value series.
                case "EDA Impedance":   //Magnitude graph
                    gd.CreateInfoPanelItems(new string[] { "Acquired Samples",
                                                            "Magnitude (Ω)",
                                                           "Freq (Hz)"});
                    gd.CreateValueItems(new string[] { "Time (s)", "Magnitude (Ω)" }, numToPlot);
                    break;
                case "Nyquist":
                    gd.CreateInfoPanelItems(new string[] { "Acquired Samples",
                                                           "Real (mΩ)",
                                                           "Imaginary",
                                                           "Frequency (Hz)"});
                    gd.CreateValueItems(new string[] { "Real (Ω)", "Imaginary" }, numToPlot);
                    break;
                default:
                    gd.CreateInfoPanelItems(new string[] { });
                    break;
            }

            // numToPlot is Count / 6 with the remainder dropped, so a partial trailing block is
            // ignored; for example, 20 floats give 3 samples.
            if (numToPlot > 0)
            {
                for (int i = 0; i < numToPlot; i++)
                {
                    idx = i * (int)ResultsOffset.TotalResults;

                    // The time field is divided by 1,000,000 to give the seconds shown on the
                    // "Time (s)" axis; for example, 2500000 becomes 2.5.
                    time = gs.FirmwareResults[idx + (int)ResultsOffset.Time] / (float)1000000.0;
                    magnitude = gs.FirmwareResults[idx + (int)ResultsOffset.Magnitude];

                    realData = gs.FirmwareResults[idx + (int)ResultsOffset.Real];
                    imagData = gs.FirmwareResults[idx + (int)ResultsOffset.Imaginary];
                    freq = gs.FirmwareResults[idx + (int)ResultsOffset.Frequency];

                    switch (gs.GraphID)
                    {
                        case "EDA Impedance":
                            gd.UpdateValueItem(new float[] { time, magnitude }, i);
                            // Info panel entries are overwritten on every pass, so after the loop
                            // they show the last sample of the batch.
                            gd.UpdateInfoPanelItem("Magnitude (Ω)", magnitude.ToString("0"));
                            gd.UpdateInfoPanelItem("Freq (Hz)", gs.FirmwareResults[idx + (int)ResultsOffset.Frequency].ToString("0"));
                            break;
                        case "Nyquist":
                            gd.UpdateValueItem(new float[] { gs.FirmwareResults[idx + (int)ResultsOffset.Real], gs.FirmwareResults[idx + (int)ResultsOffset.Imaginary] }, i);
                            gd.UpdateInfoPanelItem("Real (mΩ)", realData.ToString("0.000"));
                            gd.UpdateInfoPanelItem("Imaginary", imagData.ToString("0.000"));
                            gd.UpdateInfoPanelItem("Frequency (Hz)", freq.ToString("0"));
                            break;
                    }

                    if (initialCall == true)
                    {
                        initialCall = false;
                        minReal = realData;
                        maxReal = realData;
                    }

                    //Record history of the real values to define the axes.
                    if (minReal > realData)
                    {
                        minReal = realData;
                    }
                    if (maxReal < realData)
                    {
                        maxReal = realData;
                    }
                }



                // gs.NumTotalResults carries the running count from earlier batches, so the panel
                // shows the total acquired so far, not just this batch.
                gd.NumTotalResults += numToPlot;
                gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());

                switch (gs.GraphID)
                {
                    case "EDA Impedance":
                        // A NumOfData of -1 (no scan time, or a scan time of 0) gives a fixed 30 s
                        // window. Otherwise NumOfData holds seconds times the sample rate, so
                        // dividing by EDAODR returns seconds, for example 240 / 8 = 30, with a
                        // floor of 2 s.
                        if (mo.NumOfData == -1)
                        {
                            gd.WindowSize = 30.0;
                        }
                        else
                        {
                            gd.WindowSize = (mo.NumOfData) / (mo.EDAODR);
                            if (gd.WindowSize < 2)
                            {
                                gd.WindowSize = 2;
                            }
                        }
                        gd.MinimumX = 0;
                        break;
                    case "Nyquist":
                        // The x range spans every real part seen by this instance, so it only ever
                        // widens across batches.
                        gd.WindowSize = maxReal - minReal;
                        gd.MinimumX = minReal;
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from the option defaults and overrides only the sub-tools present. Parse throws
        /// on a malformed value, and steps with any other name are ignored.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            ElectrodermalActivityMeasurementOptions mo = new ElectrodermalActivityMeasurementOptions();
            // Tracks the integer rate NumOfData was last multiplied by, so that a later Sample
            // Rate can undo it; it stays 1 until Scan Time is applied.
            int ADC_WUP = 1;

            if (sequenceSpec != null)
            {
                //Look for any steps that are for the "Electrodermal Activity" tool.  This will implicltly always be only one.
                foreach (SequenceStep ss in sequenceSpec.SequenceSteps)
                {
                    switch (ss.StepName)
                    {
                        case "Electrodermal Activity":
                            foreach (SubToolValues s in ss.StepValues)
                            {
                                switch (s.SubToolName)
                                {
                                    // Scan Time and Sample Rate may come in either order, and both
                                    // orders end with NumOfData = seconds × (int)EDAODR. With Scan
                                    // Time 30 then Sample Rate 8: 30 × 4 (the default rate) = 120,
                                    // then 120 / 4 × 8 = 240. With Sample Rate 8 first: NumOfData
                                    // is still -1, so it stops, and Scan Time then gives 30 × 8 =
                                    // 240.
                                    case "Scan Time":

                                        mo.NumOfData = Int32.Parse(s.SubToolValue);
                                        // 0 and -1 both map to -1 and leave ADC_WUP untouched, so
                                        // a later Sample Rate skips its rescale.
                                        if (mo.NumOfData == -1 || mo.NumOfData == 0)
                                        {
                                            mo.NumOfData = -1;
                                            break;
                                        }
                                        // The cast truncates a fractional rate; for example, 2.5
                                        // becomes 2, so 30 s gives 60.
                                        ADC_WUP = (int)mo.EDAODR;
                                        mo.NumOfData = mo.NumOfData * ADC_WUP;
                                        break;
                                    case "Sample Rate":
                                        mo.EDAODR = float.Parse(s.SubToolValue);
                                        if (mo.NumOfData == -1)
                                        {
                                            break;
                                        }
                                        // Integer division undoes the previous multiplier exactly,
                                        // because NumOfData was built as a product of it.
                                        mo.NumOfData = mo.NumOfData / ADC_WUP;
                                        ADC_WUP = (int)mo.EDAODR;
                                        mo.NumOfData = mo.NumOfData * ADC_WUP;
                                        break;
                                    case "Measurement Frequency":
                                        mo.SinFreq = float.Parse(s.SubToolValue);
                                        break;
                                    case "Sensor Board":
                                        mo.BioElecBoard = UInt32.Parse(s.SubToolValue);
                                        break;
                                    case "Autoscale RTIA":
                                        mo.RtiaAutoScaleEnable = UInt32.Parse(s.SubToolValue);
                                        break;

                                    case "Transimpedance Amplifier Resistance":
                                        mo.LptiaRtiaSel = UInt32.Parse(s.SubToolValue);
                                        break;
                                    case "Calibration Resistor":
                                        mo.RcalVal = float.Parse(s.SubToolValue);
                                        break;

                                    case "DFT Number":
                                        mo.DftNum = UInt32.Parse(s.SubToolValue);
                                        break;
                                    case "Hanning Window":
                                        mo.HanWinEn = UInt32.Parse(s.SubToolValue);
                                        break;
                                    case "Resistor Baseline":
                                        mo.ResistorForBaseline = UInt32.Parse(s.SubToolValue);
                                        break;
                                    case "Real":
                                        mo.BaseLineReal = float.Parse(s.SubToolValue);
                                        break;
                                    case "Imaginary":
                                        mo.BaseLineImage = float.Parse(s.SubToolValue);
                                        break;
                                    default:
                                        // An unrecognised sub-tool name is reported through
                                        // FeedbackOfActions but does not stop the loop, so the
                                        // remaining values are still applied.
                                        Feedback f = new Feedback();
                                        f.FeedbackType = FeedBackType.ERROR;
                                        f.FeedbackMessage = "I don't understand \"" + s.SubToolName + "\" in \"" + ss.StepName + "\" with value (" + s.SubToolValue + ")(" + s.SubToolUIValue + ").";
                                        base.FeedbackOfActions = f;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                // A null sequence returns the defaults with a warning, so GetGraphData then uses
                // the 30 s window that follows from NumOfData -1.
                base.FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.WARNING, FeedbackMessage = "No sequence was available." };
            }
            return mo;
        }
    }
}
