/*
 * Turns a flat list of firmware result floats into plot points and info-panel text, and turns a
 * sequence specification into amperometry options, both shaped by a TechniqueVariant chosen at
 * construction. The variant sets how many floats form one sample record and which labels the info
 * panel uses. It also sets which sub-tool names are read from the "Amperometry" step. Parsed
 * values go into an AmperometryMeasurementOptions, and each recognized value that reports feedback
 * assigns FeedbackOfActions a message describing it.
 */
using System;
using Technique.Common;
using SequenceSpec;
using Utilities.Feedback;

namespace Technique.Amperometry
{
    public class AmperometryHandler : MeasurementHandlerBase
    {
        private TechniqueVariant variant;
        public AmperometryHandler()
        {
            // The setting is a byte cast to the enum, where 0 is AD5940Basic and 1 is MeasureWare,
            // and its declared default value is 1.
            variant= (TechniqueVariant)Properties.Settings.Default.TechniqueVariant;
        }
        public AmperometryHandler(TechniqueVariant variant)
        {
            this.variant = variant;
        }
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            // A fresh GraphPlotData is built on each call; the running sample count is carried in
            // from gs and returned increased by this batch's samples.
            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 30;
            gd.MinimumX = 0;
            int numberOfComponents;
            // MeasureWare records carry time, current and current range; the other variant's
            // records carry only time and current.
            if (variant == TechniqueVariant.MeasureWare)
            {
                numberOfComponents = 3;
                gd.CreateInfoPanelItems(new string[] {"Acquired Samples", "Current", "Time (s)", "CurrentRange"});
            }
            else
            {
                numberOfComponents = 2;
                gd.CreateInfoPanelItems(new string[] { "Acquired Samples", "Current (μA)", "Time (s)" });
            }
            // Integer division drops an incomplete trailing record: 7 floats in MeasureWare give 2
            // samples, and the seventh float is ignored.
            int numDataPoints = gs.FirmwareResults.Count / numberOfComponents;

            // The plot gets one slot per sample, holding time then current, whatever the variant.
            gd.CreateValueItems(new string[] { "Time (s)", "Current (μA)" }, numDataPoints);
            // With no complete record, neither the info panel nor NumTotalResults is updated.
            if (numDataPoints != 0)
            {
                for (int index = 0; index < numDataPoints; ++index)
                {
                    // Each record starts at index times the component count, so MeasureWare sample
                    // 2 starts at float 6.
                    int dataStartIndex = index * numberOfComponents;
                    float time = gs.FirmwareResults[dataStartIndex];
                    float currentuA = gs.FirmwareResults[dataStartIndex + 1];
                    gd.UpdateValueItem(new float[] { time, currentuA }, index);
                    // Info panel keys must match the names given to CreateInfoPanelItems exactly;
                    // MeasureWare puts the unit in the value, the other variant puts it in the
                    // label. Every iteration overwrites the panel, so after the loop it shows the
                    // last sample.
                    if (variant == TechniqueVariant.MeasureWare)
                        gd.UpdateInfoPanelItem("Current", currentuA.ToString("0.000") + " µA");
                    else
                        gd.UpdateInfoPanelItem("Current (μA)", currentuA.ToString("0.000"));
                    // Format "0" rounds the time to whole seconds.
                    gd.UpdateInfoPanelItem("Time (s)", time.ToString("0"));
                    if (variant == TechniqueVariant.MeasureWare)
                    {
                        float currentRange = gs.FirmwareResults[dataStartIndex + 2];
                        gd.UpdateInfoPanelItem("CurrentRange", currentRange.ToString("0.0") + " µA");
                    }
                }
                // Example: 100 results carried in plus 5 new samples gives 105.
                gd.NumTotalResults += numDataPoints;
                gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
            }
        }
        /// <summary>
        /// Only steps named "Amperometry" are read; other steps and unknown sub-tool names are
        /// ignored, and any option not found keeps its constructor value. Repeated names overwrite
        /// earlier values. int.Parse, uint.Parse and float.Parse throw on text they cannot parse,
        /// and the exception leaves this method; float.Parse follows the current culture's decimal
        /// separator.
        /// </summary>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            AmperometryMeasurementOptions options = new AmperometryMeasurementOptions();
            // With no sequence, default options are still returned, together with an operation
            // feedback message.
            if (sequenceSpec == null)
            {
                FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = "No sequence was available." };
                return options;
            }
            foreach (SequenceStep step in sequenceSpec.SequenceSteps)
            {
                if (variant == TechniqueVariant.MeasureWare)
                {
                    switch (step.StepName)
                    {
                        case "Amperometry":
                            foreach (SubToolValues subStep in step.StepValues)
                            {
                                switch (subStep.SubToolName)
                                {
                                    case "Channel":
                                        // Channel, current range, two-electrode mode and
                                        // post-measurement are integer codes taken from
                                        // SubToolValue; the feedback shows the code with the
                                        // SubToolUIValue text beside it where one applies.
                                        options.Channel = int.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to Channel " + options.Channel.ToString("0") };
                                        break;
                                    case "WE Potential":
                                        // Both potentials are read from SubToolUIValue and
                                        // reported in mV, while the other settings use
                                        // SubToolValue.
                                        options.Vzero = float.Parse(subStep.SubToolUIValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.Vzero.ToString("0") + " mV."};
                                        break;
                                    case "Operating Voltage":
                                        options.SensorBias = float.Parse(subStep.SubToolUIValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.SensorBias.ToString("0") + " mV."};
                                        break;
                                    case "Current Range":
                                        options.CurrentRange = int.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.CurrentRange.ToString("0") + " (" + subStep.SubToolUIValue + ")" };
                                        break;
                                    case "2 Electrode Mode":
                                        options.TwoWireMode = int.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.TwoWireMode.ToString("0") + " (" + subStep.SubToolUIValue + ")" };
                                        break;
                                    case "Measurement Interval":
                                        options.MeasurementInterval = float.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.MeasurementInterval.ToString("0.00") + "S" };
                                        break;
                                    case "Post Measurement":
                                        options.PostMeasurement = int.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.PostMeasurement.ToString("0") + " (" + subStep.SubToolUIValue + ")" };
                                        break;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    switch (step.StepName)
                    {
                        case "Amperometry":
                            foreach (SubToolValues subStep in step.StepValues)
                            {
                                switch (subStep.SubToolName)
                                {
                                    // Calibration resistor, load and PGA gain are set without a
                                    // feedback message.
                                    case "Calibration Resistor":
                                        options.RcalVal = float.Parse(subStep.SubToolValue);
                                        break;
                                    case "RLoad":
                                        options.LpTiaRl = uint.Parse(subStep.SubToolValue);
                                        break;
                                    case "SE0 Potential":
                                        options.Vzero = float.Parse(subStep.SubToolUIValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.Vzero.ToString("0") + " mV." };
                                        break;
                                    case "RE0 Potential":
                                        // The stored bias is RE0 minus the Vzero held at this
                                        // point, so it relies on SE0 Potential appearing earlier
                                        // in the list; otherwise Vzero is still 0. Example: SE0
                                        // 1100 and RE0 1300 give SensorBias 200.
                                        options.SensorBias = float.Parse(subStep.SubToolUIValue) - options.Vzero;
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.SensorBias.ToString("0") + " mV." };
                                        break;
                                    case "Current Range":
                                        options.MaxCurrentmA = float.Parse(subStep.SubToolValue);
                                        FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.Operation, FeedbackMessage = step.StepName + "." + subStep.SubToolName + " was set to " + options.MaxCurrentmA.ToString("0.000") + " A." };
                                        break;
                                    case "PGA Gain Select":
                                        options.AdcPgaGain = uint.Parse(subStep.SubToolValue); 
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            return options;
        }
    }
}
