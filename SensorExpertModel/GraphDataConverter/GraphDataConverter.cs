using System;
using System.Collections.Generic;
using System.Linq;
using SequenceSpec;
using TargetInterface;
using Technique.Common;
using Utilities;
using Utilities.Feedback;

namespace GraphDataConverter
{
    /// <summary>
    /// Turns the raw results of a measurement into plot data through the handler of the sequence's technique
    /// </summary>
    public class GraphDataConverter : PropertyChangeNotifierBase
    {
        private MeasurementHandlerBase handler;
        private int resultsCount;
        private Feedback feedbackOfActions;

        /// <summary>
        /// Gets or sets the feedback of the conversion
        /// </summary>
        public Feedback FeedbackOfActions
        {
            get { return this.feedbackOfActions; }
            set
            {
                this.feedbackOfActions = value;
                this.RaisePropertyChanged("FeedbackOfActions");
            }
        }

        /// <summary>
        /// Starts a new run: the result count restarts at 0 with a new handler
        /// </summary>
        public void ResetGraphData()
        {
            this.resultsCount = 0;
            this.handler = null;
        }

        /// <summary>
        /// Plot data of a batch of raw results
        /// </summary>
        /// <param name="graphType">graph type (the handler's GraphID)</param>
        /// <param name="sequenceSpec">the measured sequence</param>
        /// <param name="rawRegisterData">32-bit result words of the batch</param>
        /// <returns>new plot data, empty if none</returns>
        public GraphData GetGraphData(string graphType, SequenceSpec.SequenceSpec sequenceSpec, List<long> rawRegisterData)
        {
            GraphData graphData = new GraphData();
            if (sequenceSpec == null)
            {
                return graphData;
            }

            try
            {
                if (this.handler == null)
                {
                    this.handler = CreateHandler(sequenceSpec);
                }

                GraphPlotData plotData;
                this.handler.GetGraphData(new GraphPlotSettings(this.resultsCount, graphType, sequenceSpec, new FirmwareAPI().RawDataExtractFloats(rawRegisterData)), out plotData);
                this.resultsCount = plotData.NumTotalResults;

                graphData.XAxisSeries = plotData.PlotValues[0].ToList();
                graphData.YAxesSeries = plotData.PlotValues.Skip(1).Select(column => column.ToList()).ToList();
                graphData.XAxisLegend = plotData.PlotLabels[0];
                graphData.YAxesLegends = plotData.PlotLabels.Skip(1).ToList();
                graphData.YAxisTitle = string.Join(", ", graphData.YAxesLegends);
                graphData.WindowSize = plotData.WindowSize;
                graphData.xMinimum = plotData.MinimumX;
                Array.Copy(plotData.InfoLabels, graphData.InfoPaneNames, Math.Min(4, plotData.InfoLabels.Length));
                Array.Copy(plotData.InfoValues, graphData.InfoPaneValues, Math.Min(4, plotData.InfoValues.Length));
            }
            catch (Exception exception)
            {
                graphData = new GraphData();
                this.FeedbackOfActions = new Feedback()
                {
                    FeedbackType = FeedBackType.Error,
                    FeedbackMessage = "No " + graphType + " graph data: " + exception.Message
                };
            }

            return graphData;
        }

        /// <summary>
        /// Loads the handler of the first step that names a measurement technique, as UARTWrapper does
        /// </summary>
        private MeasurementHandlerBase CreateHandler(SequenceSpec.SequenceSpec sequenceSpec)
        {
            foreach (SequenceStep step in sequenceSpec.SequenceSteps)
            {
                MeasurementTechnique technique;
                string name = step.StepName.Replace(" ", string.Empty).Replace("Volt.", "Voltammetry");
                if (Enum.TryParse(name, true, out technique) && Enum.IsDefined(typeof(MeasurementTechnique), technique))
                {
                    string handlerName = String.Format("Technique.{0}.{0}Handler, Technique.{0}", technique.ToString());
                    MeasurementHandlerBase newHandler = (MeasurementHandlerBase)Activator.CreateInstance(Type.GetType(handlerName, true));
                    newHandler.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == "FeedbackOfActions")
                        {
                            this.FeedbackOfActions = newHandler.FeedbackOfActions;
                        }
                    };
                    return newHandler;
                }
            }

            throw new InvalidOperationException("No measurement technique in sequence");
        }
    }
}
