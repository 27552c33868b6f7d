/*
 * Turns a flat list of raw firmware values into time-versus-ADC-code plot rows and info-panel
 * entries, and reads filter and gain settings out of a sequence specification. GetGraphData reads
 * the results as pairs of a reading followed by its timestamp, and adds the new sample count to
 * the running total passed in. GetOptionsFromSequenceSpec walks every step and subtool and fills
 * an options object, which is returned with default values when no sequence is given.
 */
using System.Linq;
using SequenceSpec;
using Technique.Common;

namespace Technique.Electrocardiogram
{
    /// <summary>
    /// Manages the Option and Result Data of the Electrocardiogram
    /// </summary>
    public class ElectrocardiogramHandler : MeasurementHandlerBase
    {
        #region -- C O N S T R U C T O R --
        public ElectrocardiogramHandler()
        {
        }
        #endregion

        #region -- N O N - P U B L I C   C L A S S   M E T H O D S --

        /// <summary>
        /// Gets Graphical Data
        /// </summary>
        /// <param name="gs">gs.FirmwareResults: Raw Data</param>
        /// <param name="gd">Processed Data</param>
        public override void GetGraphData(GraphPlotSettings gs, out GraphPlotData gd)
        {
            #region -pro & macro-
            // Each sample takes two consecutive values, so integer division drops an odd trailing
            // value; for example 7 values give 3 samples.
            int valuesPerSample = 2;

            gd = new GraphPlotData();
            gd.NumTotalResults = gs.NumTotalResults;
            gd.WindowSize = 10;
            gd.MinimumX = 0;

            int numDataValues = gs.FirmwareResults.Count / valuesPerSample;
            #endregion

            gd.CreateInfoPanelItems(
            new string[] {
                "Acquired Samples",
                "Time Elapsed (s)",
            }
            );

            #region - plotted data -

            var graphDataLabels = new string[]
            {
                "Time (s)",
                "ADC Code"
            };
            gd.CreateValueItems(graphDataLabels, numDataValues);

            #endregion

            #region - update data -
            // With no complete pair, the value items are still created for zero samples, but the
            // totals and info panel are left untouched.
            if (numDataValues > 0)
            {
                int j;
                float readings, timeSeconds;
                uint elapsedSeconds = 0;
                for (int i = 0; i < numDataValues; i++)
                {
                    j = i * valuesPerSample;
                    
                    readings = gs.FirmwareResults[j];
                    // Dividing the second value of the pair by 1,000,000 gives the seconds shown
                    // under the "Time (s)" label; for example 2,500,000 becomes 2.5.
                    timeSeconds = gs.FirmwareResults[j + 1] / 1000000f;
                    // The cast truncates, so 2.5 s shows as 2; the panel entry is overwritten on
                    // every pass and ends with the last sample's value.
                    elapsedSeconds = (uint)timeSeconds;

                    gd.UpdateValueItem(
                            new float[] {
                            timeSeconds,
                            readings},
                            index: i);

                    gd.UpdateInfoPanelItem("Time Elapsed (s)", elapsedSeconds.ToString());

                }

                // Starts from the total passed in through gs, so counts build up across calls; for
                // example 100 earlier results plus 50 new ones give 150.
                gd.NumTotalResults += numDataValues;
                gd.UpdateInfoPanelItem("Acquired Samples", gd.NumTotalResults.ToString());
            }

            #endregion
        }



        /// <summary>
        /// Get the MeasurementOptions from a Sequence
        /// </summary>
        /// <param name="sequenceSpec">SequenceSpec that will be parsed</param>
        /// <returns>ElectrocardiogramMeasurementOptions that have been parsed from the SequenceSpec</returns>
        public override MeasurementOptions GetOptionsFromSequenceSpec(SequenceSpec.SequenceSpec sequenceSpec)
        {
            ElectrocardiogramMeasurementOptions options = new ElectrocardiogramMeasurementOptions();
            if (sequenceSpec != null)
            {
                foreach (SequenceStep step in sequenceSpec.SequenceSteps)
                {
                    // Only steps named "Electrocardiogram" are read; if several match, later ones
                    // overwrite earlier settings.
                    switch (step.StepName)
                    {
                        case "Electrocardiogram":
                            foreach (SubToolValues subtool in step.StepValues)
                            {

                                #region --- Filter Level ---
                                switch (subtool.SubToolName)
                                {

                                    case "Filter Level":
                                        // One value holds two settings: the low byte is the Sinc2
                                        // rate and the next byte the Sinc3 rate; for example 770
                                        // (0x0302) gives 2 and 3. uint.Parse throws on text that
                                        // is not a number.
                                        options.ADCSinc2Osr = (uint.Parse(subtool.SubToolValue) & 255);
                                        options.ADCSinc3Osr = (uint.Parse(subtool.SubToolValue) >> 8) & 255;
                                        break;
                                    case "PGA Gain Select":
                                        options.AdcPgaGain = uint.Parse(subtool.SubToolValue);
                                        break;
                                }
                                #endregion
                            }


                            break;
                    }
                }
            }
            else
            {
                // A missing sequence is reported through the feedback, yet the default options are
                // still returned.
                FeedbackOfActions = new Utilities.Feedback.Feedback
                {
                    FeedbackType = Utilities.Feedback.FeedBackType.Failed,
                    FeedbackMessage = "No sequence was available."
                };
            }
            return options;
        }
        #endregion
    }
}
