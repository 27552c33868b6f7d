/*
 * Turns a cyclic voltammetry sequence into measurement options, and turns the flat list of
 * firmware result values into graph data for display. GetGraphData calls
 * GetOptionsFromSequenceSpec on the plot settings' sequence on every update, so the axis window,
 * units and expected totals always follow the current sequence. The variant field is fixed at
 * construction. It picks both the parameter names accepted from the sequence and the layout of the
 * results: two values per sample for MeasureWare and five per sample for AD5940Basic. Each call
 * adds the samples it decodes to the running result count carried in from the plot settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Technique.Common;
using Utilities.Feedback;
using SequenceSpec;

namespace Technique.CyclicVoltammetry
{
    public class CyclicVoltammetryHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Position of each value inside one AD5940Basic result record. The stride is one past
        /// SamplePeriod, so there are five floats per sample and record i starts at index 5*i.
        /// </summary>
        public enum ResultsOffset
        {
            Current     = 0,
            Stimulus    = 1,
            SampleTime  = 2,
            SampleNo    = 3,
            SamplePeriod = 4
        }

        /// <summary>
        /// Read by both methods and handed to each new options object, so the options parse,
        /// default and encode for the same variant that the graph decoding expects.
        /// </summary>
        private TechniqueVariant variant;  // AD5940Basic or MeasureWare

        /// <summary>
        /// Default constructor - uses Settings to determine the variant
        /// </summary>
        public CyclicVoltammetryHandler() : base()
        {
            // The stored setting is an integer cast straight to the enum: 0 gives AD5940Basic and
            // 1 gives MeasureWare.
            this.variant = (TechniqueVariant)Properties.Settings.Default.TechniqueVariant;
        }

        /// <summary>
        /// Constructor that explicitly sets the variant
        /// </summary>
        public CyclicVoltammetryHandler(TechniqueVariant variant) : base()
        {
            this.variant = variant;
        }

        /// <summary>
        /// Builds a fresh GraphPlotData from every value currently in gs.FirmwareResults, decoded
        /// whole records at a time. When there is no complete record, the value items are created
        /// empty and the info panel is left untouched.
        /// </summary>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            // Get graph plot data from Firmware Results Queue (or stored Results List) if any available
            gd = new GraphPlotData();
            // Carries the count from earlier calls; the number of samples decoded here is added to
            // it below.
            gd.NumTotalResults = gs.NumTotalResults;

            int minValueItems, numValues, resultsPtr;
            // Options are re-parsed from the sequence on every call; with a null sequence this
            // yields the variant defaults plus an error in FeedbackOfActions.
            CyclicVoltammetryMeasurementOptions measOpts = GetOptionsFromSequenceSpec(gs.Sequence) as CyclicVoltammetryMeasurementOptions;

            // Expected sample count is the sweep span over the step size, truncated, times the
            // cycles; with the defaults 2000 / 2.148 = 931.1, so 931 per cycle.
            uint numTotalResults = (uint)((measOpts.FinalPotentialmV - measOpts.InitialPotentialmV) / measOpts.StepPotentialmV) * (uint)measOpts.CycleCount;

            float timeValue = 0;
            float resultValue = 0;

            string unitsI = "nA";
            // Assigned in each branch of the current-range test below; raw current values are
            // divided by it, with 1 meaning they are already in nA.
            float multiplierI;

            string unitsT = "ms";
            // Raw stimulus values are divided by 1000 in both layouts.
            float multiplierE = 1000;

            float timeMultiple = 1;
            float stimulusValue = 0;
            float samplePeriod = 0;
            // One sweep's duration from span and scan rate; with the defaults 2000 mV / 66.667
            // mV/s is about 30 s, i.e. about 30000 ms, which the test below rescales to 30.00 s.
            double scanTimems = ((measOpts.FinalPotentialmV - measOpts.InitialPotentialmV) / measOpts.ScanRatemVs) * 1000;
            List<string> lstValueName = new List<string>();
            // Over one second, the scan time and the AD5940Basic sample times are shown in
            // seconds, because timeMultiple also divides each sample time in the loop below.
            if (scanTimems > 1000)
            {
                unitsT = "s";
                timeMultiple = 1000;
                scanTimems /= timeMultiple;
            }

            // The unit is chosen from the current range: 9 mA (the AD5940Basic default) gives mA
            // with divisor 1e6, 0.05 gives μA and 0.005 gives nA. The MeasureWare variant never
            // sets MaxCurrentmA, so it stays 0 and its currents show in nA.
            if (measOpts.MaxCurrentmA >= 1)
            {
                unitsI = "mA";
                multiplierI = 1e6F;
            }

            else if (measOpts.MaxCurrentmA >= 0.01)
            {
                unitsI = "μA";
                multiplierI = 1000;
            }

            else
            {
                unitsI = "nA";
                multiplierI = 1;
            }

            //Depending on the variant, set up the graph accordingly
            if (variant == TechniqueVariant.MeasureWare)
            {
                // Set window time width
                gd.WindowSize = measOpts.FinalPotentialmV - measOpts.InitialPotentialmV;
                // The x axis starts at the initial potential and is as wide as the sweep, so with
                // the defaults it runs from -1000 to 1000.
                gd.MinimumX = measOpts.InitialPotentialmV;

                gd.CreateInfoPanelItems(new string[] { "Results", "Scan Time" });

                // MeasureWare records are two floats, with current first and then stimulus.
                minValueItems = 2;
                // Integer division drops a trailing half record; for example, 7 values give 3
                // samples.
                numValues = gs.FirmwareResults.Count / minValueItems;
                gd.CreateValueItems(new string[] { string.Format(" Voltage (V)"), string.Format(" Current ({0})", unitsI) }, numValues);

                if (numValues > 0)
                {
                    for (int i = 0; i < numValues; i++)
                    {
                        resultsPtr = i * minValueItems;
                        stimulusValue = gs.FirmwareResults[resultsPtr + 1] / multiplierE;
                        resultValue = gs.FirmwareResults[resultsPtr + 0] / multiplierI;

                        // Column 0 is stimulus and column 1 is current, matching the order of the
                        // two value names created above.
                        gd.PlotValues[1][i] = resultValue;
                        gd.PlotValues[0][i] = stimulusValue;
                    }

                    // Update Num Results (1)
                    gd.NumTotalResults += numValues;

                    // Update Num Results (2)
                    numTotalResults = numTotalResults * 2 + 1;        //×2 for VOUT change being recorded before.
                    gd.UpdateInfoPanelItem("Results", gd.NumTotalResults.ToString() + " / " + numTotalResults.ToString());
                    // The scan time is the single-sweep figure computed above, not an elapsed
                    // time.
                    gd.UpdateInfoPanelItem("Scan Time", scanTimems.ToString("0.00") + " " + unitsT);
                    // Returns only after a non-empty update; with no samples, control falls
                    // through to the end of the method without touching the info panel.
                    return;
                }
            }
            else
            {
                // Stride of five floats per AD5940Basic record, taken from the enum so that it
                // follows the record layout.
                minValueItems = (int)ResultsOffset.SamplePeriod + 1;
                numValues = gs.FirmwareResults.Count / minValueItems;

                // The graph ID picks the columns and the x axis: time for "CV Response" and
                // potential for "Current vs Voltage". Any other ID gets no value names or axis
                // settings, and the loop below writes nothing for it.
                switch (gs.GraphID)
                {
                    case "CV Response":
                        lstValueName.Add(string.Format("Time ({0})", unitsT));
                        lstValueName.Add(string.Format("Current ({0})", unitsI));
                        lstValueName.Add(string.Format("Stimulus ({0})", "mV"));
                        // The time axis spans one sweep, in the unit chosen above.
                        gd.WindowSize = scanTimems;
                        gd.MinimumX = 0;
                        break;

                    case "Current vs Voltage":
                        lstValueName.Add(string.Format("Stimulus ({0})", "mV"));
                        lstValueName.Add(string.Format("Current ({0})", unitsI));
                        gd.WindowSize = measOpts.FinalPotentialmV - measOpts.InitialPotentialmV;
                        gd.MinimumX = measOpts.InitialPotentialmV;
                        break;
                }
                gd.CreateInfoPanelItems(new string[] { "Results", "Scan Time", "Sample Period" });
                // One value column per name, each sized to the number of complete records.
                gd.CreateValueItems(lstValueName.ToArray(), numValues);
                if (numValues > 0)
                {
                    string resultsInfo = "";
                    for (int i = 0; i < numValues; i++) // Process new update of data from the firmware
                    {
                        resultsPtr = i * minValueItems;
                        // For example, record i = 3 starts at index 15, so current is at 15,
                        // stimulus at 16, sample time at 17 and sample period at 19.
                        stimulusValue = gs.FirmwareResults[resultsPtr + (int)ResultsOffset.Stimulus] / multiplierE;
                        resultValue = gs.FirmwareResults[resultsPtr + (int)ResultsOffset.Current] / multiplierI;
                        timeValue = gs.FirmwareResults[resultsPtr + (int)ResultsOffset.SampleTime] / timeMultiple;
                        // Overwritten on each pass, so the panel shows the period of the last
                        // record.
                        samplePeriod = gs.FirmwareResults[resultsPtr + (int)ResultsOffset.SamplePeriod];
                        switch (gs.GraphID)
                        {
                            case "CV Response":
                                // Column order must match the value names added for this graph ID.
                                gd.PlotValues[0][i] = timeValue;
                                gd.PlotValues[1][i] = resultValue;
                                gd.PlotValues[2][i] = stimulusValue;
                                break;

                            case "Current vs Voltage":
                                gd.PlotValues[0][i] = stimulusValue;
                                gd.PlotValues[1][i] = resultValue;
                                break;
                        }
                    }

                    // Update Num Results (1)
                    gd.NumTotalResults += numValues;

                    // Update Num Results (2)
                    resultsInfo = gd.NumTotalResults.ToString();
                    // CycleCount -1 is the AD5940Basic default and is kept when no Cycle Count
                    // value is given; in that case the count is shown without a total.
                    if (measOpts.CycleCount != -1)
                    {
                        resultsInfo += string.Format(" / {0}", numTotalResults.ToString());
                    }
                    gd.UpdateInfoPanelItem("Results", resultsInfo);

                    // Update Scan Time
                    gd.UpdateInfoPanelItem("Scan Time", scanTimems.ToString("0.00") + " " + unitsT);

                    // Update Sample Period
                    gd.UpdateInfoPanelItem("Sample Period", samplePeriod.ToString("0.00") + " " + "ms");
                }
            }
        }

        /// <summary>
        /// Starts from the variant's defaults and overwrites only the parameters found in steps
        /// named "Cyclic Voltammetry"; other steps are skipped. Values go through int, float or
        /// uint Parse, which throws on text that is not a number.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            // Set default CV parameters
            CyclicVoltammetryMeasurementOptions options = new CyclicVoltammetryMeasurementOptions(variant);

            // Check Sequence Check
            if (sequenceSpec != null)
            {
                // Check Action Steps
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    Feedback fb;
                    // Depending on the variant, get the corresponding options
                    if (variant == TechniqueVariant.MeasureWare)
                    {
                        // Under the MeasureWare names, "Peak Potential" sets the final potential,
                        // and Channel, Current Range and Equilibration are read only here.
                        switch (step.StepName)  // Action steps
                        {
                            case "Cyclic Voltammetry":
                                // Search for Cyclic Voltammetry parameters
                                foreach (SubToolValues subToolValue in step.StepValues) // Parameters of Cyclic Voltammetry
                                {
                                    switch (subToolValue.SubToolName)
                                    {
                                        case "Channel":
                                            options.Channel = int.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Initial Potential":
                                            options.InitialPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Peak Potential":
                                            options.FinalPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Step Potential":
                                            options.StepPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Scan Rate":
                                            options.ScanRatemVs = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Current Range":
                                            options.CurrentRange = int.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Equilibration":
                                            options.Equilibration = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        // An unknown parameter name assigns a new error Feedback
                                        // to FeedbackOfActions, and parsing carries on with the
                                        // next value.
                                        default:
                                            fb = new Feedback();
                                            fb.FeedbackType = FeedBackType.Error;
                                            fb.FeedbackMessage = "I don't understand \"" + subToolValue.SubToolName + "\" in \"" + step.StepName + "\" with value (" + subToolValue.SubToolValue + ")(" + subToolValue.SubToolUIValue + ").";
                                            FeedbackOfActions = fb;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Under the AD5940Basic names, the sweep end is "Final Potential", and
                        // "Current Range" sets MaxCurrentmA, which picks the current unit in
                        // GetGraphData.
                        switch (step.StepName)  // Action steps
                        {
                            case "Cyclic Voltammetry":
                                // Search for Cyclic Voltammetry parameters
                                foreach (SubToolValues subToolValue in step.StepValues) // Parameters of Cyclic Voltammetry
                                {
                                    switch (subToolValue.SubToolName)
                                    {
                                        case "RLoad":
                                            options.LpTiaRl = uint.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Initial Potential":
                                            options.InitialPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Final Potential":
                                            options.FinalPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Step Potential":
                                            options.StepPotentialmV = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Scan Rate":
                                            options.ScanRatemVs = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Cycle Count":
                                            // Read from the UI value rather than the stored value,
                                            // parsed as a float and truncated, so "2.7" gives 2. A
                                            // result of 0 is raised to 1, while negative values
                                            // pass through unchanged.
                                            options.CycleCount = (int)float.Parse(subToolValue.SubToolUIValue);
                                            if (options.CycleCount == 0)
                                            {
                                                options.CycleCount++;
                                            }
                                            break;
                                        case "Current Range":
                                            options.MaxCurrentmA = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Calibration Resistor":
                                            options.RcalVal = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "Quiet Time":
                                            options.QuietTimes = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "VZero Start":
                                            options.VzeroStart = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "VZero Peak":
                                            options.VzeroPeak = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "PGA Gain Select":
                                            options.AdcPgaGain = uint.Parse(subToolValue.SubToolValue);
                                            break;
                                        case "ADC Reference Voltage":
                                            options.ADCRefVolt = float.Parse(subToolValue.SubToolValue);
                                            break;
                                        default:
                                            fb = new Feedback();
                                            fb.FeedbackType = FeedBackType.Error;
                                            fb.FeedbackMessage = "I don't understand \"" + subToolValue.SubToolName + "\" in \"" + step.StepName + "\" with value (" + subToolValue.SubToolValue + ")(" + subToolValue.SubToolUIValue + ").";
                                            FeedbackOfActions = fb;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                // With no sequence, the defaults are still returned, with this error set in
                // FeedbackOfActions.
                FeedbackOfActions = new Feedback() { FeedbackType = FeedBackType.Error, FeedbackMessage = "No sequence was available." };
            }

            // Return feedback and CyclicVoltammetryOptions
            return options;
        }
    }
}
