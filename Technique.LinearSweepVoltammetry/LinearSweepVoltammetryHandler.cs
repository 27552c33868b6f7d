using System;
using System.Collections.Generic;
using System.Linq;

using Technique.Common;
using SequenceSpec;
using Utilities.Feedback;

namespace Technique.LinearSweepVoltammetry
{
    /// <summary>
    /// Main handler of the technique. Complies with the rules specified by the interface,
    /// has the main functionality of transforming data
    /// </summary>
    public class LinearSweepVoltammetryHandler : MeasurementHandlerBase
    {
        /// <summary>
        /// Generation of the respective graph from firmware data
        /// I.e. take the fw output and generate the data points for the graph
        /// Since no GraphPlotData object was initialized, it is done in this function
        /// </summary>
        /// <param name="gs">The graph settings input (firmware output as GraphPlotSettings)</param>
        /// <param name="gd">The complete GraphPlotData with all the setting infos composed</param>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            //-Important Constants-//
            int structsize = 5;
            int numStructs = gs.FirmwareResults.Count / structsize;

            //-Setup base info-//
            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;

            //-Common variables-//
            int i;
            LinearSweepVoltammetryMeasurementOptions options = GetOptionsFromSequenceSpec(gs.Sequence) as LinearSweepVoltammetryMeasurementOptions;

            //number of total runs
            uint num_runs = (uint)((options.FinalPotentialmV - options.InitialPotentialmV) / options.StepPotentialmV) * (uint)options.CycleCount;
            //property to define the current Unit (auto-scaling)
            float adc_time_data_packed = 0; //Extracts the sample time from measurement
            float adc_current_data_packed = 0; //Extracts the current from measurement
            float adc_stimulus_data_packed = 0; //Extracts the voltage from measurement
            string currentUnit = "nA";
            float currentFactor = 1;// set the unit and its corresponding factor
            float stimulusFactor = 1000;
            string stimulusUnit = "mV";
            string timeLabel = "ms";
            float timeFactor = 1f;
            float samplePeriod = 0f;
            double totalTime = (options.FinalPotentialmV - options.InitialPotentialmV) / options.ScanRatemVs * 1e3f;
            List<string> values_names = new List<string>();

            if (totalTime > 1000)
            {
                timeLabel = "s";
                timeFactor = 1000f; // 1000 ms in 1 s
                totalTime /= timeFactor;
            }

            if (options.MaxCurrentmA >= 1) //check mA range
            {
                currentUnit = "mA";
                currentFactor = 1000000;
            }
            else if (options.MaxCurrentmA >= 0.01) //check uA range
            {
                currentUnit = "μA";
                currentFactor = 1000;
            }
            else //else, nA range
            {
                currentUnit = "nA";
                currentFactor = 1;
            }
            switch (gs.GraphID)
            {
                case "LSV Response":
                    values_names.Add($"Time ({timeLabel})");
                    values_names.Add($"Current ({currentUnit})");
                    values_names.Add($"Stimulus ({stimulusUnit})");
                    gd.WindowSize = totalTime;
                    gd.MinimumX = 0d;
                    break;
                case "Current vs Voltage":
                    values_names.Add($"Stimulus ({stimulusUnit})");
                    values_names.Add($"Current ({currentUnit})");
                    gd.WindowSize = options.FinalPotentialmV - options.InitialPotentialmV;
                    gd.MinimumX = options.InitialPotentialmV;
                    break;
            }
            // info panel
            gd.CreateInfoPanelItems(new[] {
                "Results", "Scan Time", "Sample Period"
            });

            gd.CreateValueItems(values_names.ToArray(), numStructs); // value_names is exactly the number of plots

            if (numStructs > 0)
            {
                //-Push data into the Graph-//
                for (i = 0; i < numStructs; i++)
                {
                    int ilsv = i * structsize;
                    adc_current_data_packed = gs.FirmwareResults[ilsv + (int)ResultsOffset.Current] / currentFactor;
                    adc_stimulus_data_packed = gs.FirmwareResults[ilsv + (int)ResultsOffset.Stimulus] / stimulusFactor;
                    adc_time_data_packed = gs.FirmwareResults[ilsv + (int)ResultsOffset.SampleTime] / timeFactor;
                    samplePeriod = gs.FirmwareResults[ilsv + (int)ResultsOffset.SamplePeriod];

                    switch (gs.GraphID)
                    {
                        case "LSV Response":
                            gd.PlotValues[0][i] = adc_time_data_packed;
                            gd.PlotValues[1][i] = adc_current_data_packed;
                            gd.PlotValues[2][i] = adc_stimulus_data_packed;
                            break;
                        case "Current vs Voltage":
                            gd.PlotValues[0][i] = adc_stimulus_data_packed;
                            gd.PlotValues[1][i] = adc_current_data_packed;
                            break;
                    }
                }
                
                gd.NumTotalResults += numStructs;
                string data_sent = gd.NumTotalResults.ToString();
                if (options.CycleCount != -1)
                {
                    data_sent += $" / {num_runs.ToString()}";
                }
                gd.UpdateInfoPanelItem("Results", data_sent);
                gd.UpdateInfoPanelItem("Scan Time", totalTime.ToString("0.00") + " " + timeLabel);
                // sample period in milliseconds
                gd.UpdateInfoPanelItem("Sample Period", samplePeriod.ToString("0.00") + " ms");
            }
        }

        /// <summary>
        /// Checks the sequence for the relevant technique and
        /// creates an options set to be served to the firmware
        /// </summary>
        /// <param name="sequenceSpec"></param>
        /// <returns></returns>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            LinearSweepVoltammetryMeasurementOptions mo = new LinearSweepVoltammetryMeasurementOptions();

            if (sequenceSpec != null)
            {
                foreach (var step in sequenceSpec.SequenceSteps)
                {
                    if (step.StepName == "Linear Sweep Voltammetry" || step.StepName == "Linear Sweep Volt.")
                    {
                        foreach (var tool in step.StepValues)
                        {
                            switch (tool.SubToolName)
                            {
                                case "RLoad": mo.LpTiaRl = uint.Parse(tool.SubToolValue); break;
                                case "Initial Potential": mo.InitialPotentialmV = float.Parse(tool.SubToolValue); break;
                                case "Final Potential": mo.FinalPotentialmV = float.Parse(tool.SubToolValue); break;
                                case "Step Potential": mo.StepPotentialmV = float.Parse(tool.SubToolValue); break;
                                case "Scan Rate": mo.ScanRatemVs = float.Parse(tool.SubToolValue); break;
                                case "Cycle Count":
                                    mo.CycleCount = (int)(float.Parse(tool.SubToolUIValue)); //UIValue is always INT in firmware... -1 if infinite
                                    if (mo.CycleCount == 0) { mo.CycleCount++; }
                                    break;
                                case "Current Range": mo.MaxCurrentmA = float.Parse(tool.SubToolValue); break;
                                case "Calibration Resistor": mo.RcalVal = float.Parse(tool.SubToolValue); break;
                                case "Quiet Time": mo.QuietTimes = float.Parse(tool.SubToolValue); break;
                                case "VZero Start": mo.VzeroStart = float.Parse(tool.SubToolValue); break;
                                case "VZero Peak": mo.VzeroPeak = float.Parse(tool.SubToolValue); break;
                                case "PGA Gain Select": mo.AdcPgaGain = uint.Parse(tool.SubToolValue); break;
                                case "ADC Reference Voltage": mo.ADCRefVolt = float.Parse(tool.SubToolValue); break;
                                default: FeedbackOfActions = new Feedback
                                {
                                    FeedbackType = FeedBackType.Warning,
                                    FeedbackMessage = "I don't understand \"" + tool.SubToolName + "\" in \""
                                        + step.StepName + "\" with value (" + tool.SubToolValue + ")(" + tool.SubToolUIValue + ")."
                                };
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Info, FeedbackMessage = "No sequence was available." };
            }
            return mo;
        }

        /// <summary>
        /// Offsets of the FirmwareResults from the firmware for each individual sample
        /// </summary>
        public enum ResultsOffset
        {
            Current = 0,
            Stimulus,
            SampleTime,
            SampleNo,
            SamplePeriod
        } // structure size --> 5
    }
}
