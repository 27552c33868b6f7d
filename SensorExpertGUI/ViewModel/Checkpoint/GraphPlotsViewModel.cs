/*
 * Backs a chart screen whose line series and value axes are built in pairs, so that series i is
 * drawn against axis i through a shared axis id. SetNewGraph clears both collections and rebuilds
 * them from a complete data set. RefreshGraphData runs on the UI dispatcher to append live
 * samples, add pairs when new columns appear, rescale each Y axis to the points inside the
 * trailing time window, and scroll the X range. The LatestGraphParameters instance is shared with
 * GraphFieldsViewModel and supplies titles, legends, window size, X minimum and graph type. The
 * export command passes the series and the measurement sequence's subtool parameters to
 * SciChartToFile and reports the outcome through FeedbackOfActions.
 */
using SensorExpertGUI.DragAndDropBehavior;
using SensorExpertGUI.ViewModel.Commands;
using SensorExpertModel;
using SciChart.Charting.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using Utilities;
using Utilities.Feedback;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SensorExpertGUI.ViewModel.Checkpoint
{
    public class GraphPlotsViewModel : PropertyChangeNotifierBase
    {
        /// <summary>
        /// Replaced on every export attempt; the setter raises a change so the view can show the
        /// new outcome.
        /// </summary>
        private Feedback feedbackOfActions;

        private const bool DrawMajorGridLines = false;
        private const bool DrawMinorGridLines = false;
        private const string TextFormatting = "f6";
        /// <summary>
        /// Applied to every axis this class creates, so axis bands stay invisible.
        /// </summary>
        private Color AxisBandsFill = Colors.Transparent;
        /// <summary>
        /// The same instance is handed to GraphFieldsViewModel, so writes made here, such as
        /// CurrentGraphType, are seen there as well.
        /// </summary>
        private LatestGraphParameters latestGraphData;

        /// <summary>
        /// Kept parallel to chartYAxes by index: RefreshGraphData rescales ChartYAxes[i] from the
        /// data in GraphPlots[i], so both must always be added and cleared together.
        /// </summary>
        private ObservableCollection<IRenderableSeriesViewModel> graphPlots;
        private AxisCollection chartYAxes;

        private DoubleRange xvisibleRange;

        private bool isMeasuring;
        /// <summary>
        /// Refilled from the measurement sequence on each export and passed to the file writer.
        /// </summary>
        private Dictionary<string, List<string>> subToolParameter;
        /// <summary>
        /// Defaults to true; when false, RefreshGraphData leaves XVisibleRange alone, so the X
        /// range does not scroll with incoming data.
        /// </summary>
        private bool autoXVisibleRange = true;
        private bool enabledExportToExcel;
        private bool isBusy;

        #region Constructor

        public GraphPlotsViewModel(LatestGraphParameters data)
        {
            this.EnabledExportToExcel = true;
            this.isMeasuring = false;
            this.isBusy = false;

            this.graphPlots = new ObservableCollection<IRenderableSeriesViewModel>();

            this.chartYAxes = new AxisCollection();
            // CanExport only reads EnabledExportToExcel, which raises no change notification of
            // its own.
            this.SaveGraphToExcelCommand = new BindingCommand(ExportToFile, CanExport);
            this.latestGraphData = data;
            this.GraphFieldsViewModel = new GraphFieldsViewModel(data);
        }

        #endregion Constructor

        public bool EnabledExportToExcel
        {
            get
            {
                return enabledExportToExcel;
            }
            set
            {
                enabledExportToExcel = value;
            }
        }

        public string FeedbackMessage { get; set; }

        public Feedback FeedbackOfActions
        {
            get
            {
                return feedbackOfActions;
            }
            set
            {
                feedbackOfActions = value;
                RaisePropertyChanged("FeedbackOfActions");
            }
        }

        public ObservableCollection<IRenderableSeriesViewModel> GraphPlots
        {
            get
            {
                return graphPlots;
            }
            set
            {
                if (graphPlots == value)
                {
                    return;
                }

                graphPlots = value;
                RaisePropertyChanged("GraphPlots");
            }
        }

        public AxisCollection ChartYAxes
        {
            get
            {
                return chartYAxes;
            }
            set
            {
                chartYAxes = value;
                RaisePropertyChanged("ChartYAxes");
            }
        }

        public List<string> GraphTypeList
        {
            get
            {
                return latestGraphData.GraphTypeList;
            }
        }

        public List<string> GraphTypeHelpPaths
        {
            get
            {
                return latestGraphData.GraphTypeHelpPathList;
            }
        }

        /// <summary>
        /// Writes through into the shared graph parameters, so the value outlives this view model's
        /// own state.
        /// </summary>
        public int CurrentGraphType
        {
            get
            {
                return latestGraphData.CurrentGraphType;
            }
            set
            {
                latestGraphData.CurrentGraphType = value;
                RaisePropertyChanged("CurrentGraphType");
            }
        }

        /// <summary>
        /// Raises no change notification; every method that sets it raises "GraphTitle" explicitly
        /// afterwards.
        /// </summary>
        public string GraphTitle
        {
            get;
            set;
        }

        public string XAxisTitle
        {
            get
            {
                return latestGraphData.XAxisTitle;
            }
        }

        public string YAxisTitle
        {
            get
            {
                return latestGraphData.YAxisTitle;
            }
        }

        /// <summary>
        /// Set to the full X extent by SetNewGraph and to a scrolling window by RefreshGraphData
        /// while AutoXVisibleRange is true.
        /// </summary>
        public DoubleRange XVisibleRange
        {
            get
            {
                return xvisibleRange;
            }
            set
            {
                xvisibleRange = value;
                RaisePropertyChanged("XVisibleRange");
            }
        }

        public bool AutoXVisibleRange
        {
            get
            {
                return autoXVisibleRange;
            }
            set
            {
                autoXVisibleRange = value;
                RaisePropertyChanged("AutoXVisibleRange");
            }
        }

        public GraphFieldsViewModel GraphFieldsViewModel { get; set; }

        #region GraphExport Command

        public BindingCommand SaveGraphToExcelCommand { get; set; }

        /// <summary>
        /// To check whether exporting graph data is enabled
        /// </summary>
        /// <returns>Return false when export is disabled</returns>
        private bool CanExport(object arg)
        {
            // Export is offered only while EnabledExportToExcel is true.
            if (EnabledExportToExcel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Save current graph data to file
        /// </summary>
        private void ExportToFile(object obj)
        {
            //Enable Measurement Information Export By default
            bool isMeasurementInfoExportEnable = true;
            // Stays empty unless the export call returns, in which case it holds the success or
            // cancellation text.
            string result = string.Empty;
            // The command parameter must be a MeasurementSequenceViewModel; this line runs outside
            // the try, so a wrong or null parameter throws here instead of producing negative
            // feedback.
            MeasurementSequenceViewModel sequenceViewModel = new MeasurementSequenceViewModel((obj as MeasurementSequenceViewModel).Sequence);
            try
            {
                subToolParameter = sequenceViewModel.ExtractSubtoolMeasurementParameter((obj as MeasurementSequenceViewModel).Sequence);

                // Result blocks the calling thread until the export task completes; true is
                // reported as a write to SciChartToFile.FilePath, and false is reported as
                // cancelled.
                if (SciChartToFile.ExportGraphDataAsync(GraphTitle, latestGraphData.XAxisTitle, latestGraphData.YAxisLegends,
                                          GraphPlots, isMeasurementInfoExportEnable, subToolParameter).Result)
                {
                    result = "Exported graph data to file : " + SciChartToFile.FilePath;
                }
                else
                {
                    result = "Exported graph data cancelled";
                }

                // Success and cancellation both produce a positive update, differing only in the
                // message.
                FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.positiveUpdate, FeedbackMessage = result };
            }
            catch (Exception e)
            {
                // Any exception from parameter extraction or export ends up here: the user sees a
                // generic message and the stack trace goes to the event log.
                FeedbackOfActions = new Feedback { FeedbackType = FeedBackType.negativeUpdate, FeedbackMessage = "Error in exporting graph data to file" };
                LogEvent.EventLog(e.StackTrace);
            }
        }

        #endregion GraphExport Command

        #region Busy Dialog

        /// <summary>
        /// Set busy dialog content to measurement message
        /// </summary>
        public string BusyContent
        {
            get
            {
                // The text is fixed; the setter ignores its value and only raises a change.
                return "Preparing measurement";
            }
            set
            {
                RaisePropertyChanged("BusyContent");
            }
        }

        /// <summary>
        /// Gets Or Sets whether Busy dialog should show
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                // Notifies only on a real change, so repeated writes of the same value cost
                // nothing.
                if (isBusy != value)
                {
                    isBusy = value;
                    RaisePropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// Set Measurement State
        /// </summary>
        public bool IsMeasuring
        {
            set
            {
                // Only transitions count: false to true shows the busy dialog, and true to false
                // hides it. Writing the same value again leaves IsBusy untouched, and
                // RefreshGraphData can hide the dialog earlier.
                if (!isMeasuring && value == true)
                {
                    IsBusy = true;
                }
                else if (isMeasuring && value == false)
                {
                    IsBusy = false;
                }

                isMeasuring = value;
            }
        }

        #endregion Busy Dialog

        #region Plotting of Graph

        /// <summary>
        /// To Set New Graph based on sampling of X,Y Data Collection
        /// </summary>
        /// <param name="title">Title Of The Graph</param>
        /// <param name="x">X Data</param>
        /// <param name="y">List of Y Data</param>
        public void SetNewGraph(string title, List<double> x, List<List<double>> y)
        {
            try
            {
                // Full rebuild: one axis and one series are created per inner list of y, and all
                // of them share the single x list.
                GraphPlots.Clear();
                ChartYAxes.Clear();
                GraphTitle = title;

                for (int i = 0; i < y.Count; i++)
                {
                    var numericAxis = new NumericAxis
                    {
                        DrawMajorGridLines = DrawMajorGridLines,
                        DrawMinorGridLines = DrawMinorGridLines,
                        AxisBandsFill = AxisBandsFill
                    };

                    // Axes alternate sides: index 0 on the left, 1 on the right, 2 on the left,
                    // and so on.
                    if (i % 2 == 0)
                    {
                        numericAxis.AxisAlignment = AxisAlignment.Left;
                    }
                    else
                    {
                        numericAxis.AxisAlignment = AxisAlignment.Right;
                    }

                    var lineRenderableSeries = new LineRenderableSeriesViewModel
                    {
                        DataSeries = new XyDataSeries<double, double>(),
                    };

                    // Allows appended X values that do not increase, so out-of-order samples are
                    // accepted instead of rejected.
                    lineRenderableSeries.DataSeries.AcceptsUnsortedData = true;

                    // When legends exist there must be at least y.Count of them; a shorter list
                    // throws in the outer catch and leaves the chart partly built.
                    if (latestGraphData.YAxisLegends != null)
                    {
                        numericAxis.Id = latestGraphData.YAxisLegends[i];
                        numericAxis.AxisTitle = latestGraphData.YAxisLegends[i];
                        lineRenderableSeries.YAxisId = latestGraphData.YAxisLegends[i];
                        lineRenderableSeries.DataSeries.SeriesName = latestGraphData.YAxisLegends[i];
                    }
                    else
                    {
                        // The fallback ids are "Axis0", "Axis1", and so on; the series name stays
                        // unset in this case.
                        numericAxis.Id = "Axis" + i;
                        numericAxis.AxisTitle = "Axis" + i;
                        lineRenderableSeries.YAxisId = "Axis" + i;
                    }

                    try
                    {
                        // Colours cycle through five resource keys by index modulo 5, so series 6
                        // uses the same colour as series 1. A missing resource only logs, and the
                        // series keeps its default stroke.
                        lineRenderableSeries.Stroke = (Color)(Application.Current.FindResource("BottomPane.Graph.Plot" + (i % 5)));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("[error] " + e.Message);
                    }

                    (lineRenderableSeries.DataSeries as XyDataSeries<double, double>).Append(x, y[i]);

                    ChartYAxes.Add(numericAxis);

                    GraphPlots.Add(lineRenderableSeries);

                    // The initial Y range is the raw minimum to maximum with no padding; an empty
                    // y[i] makes Min throw, which stops the loop after this pair has already been
                    // added.
                    ChartYAxes[i].VisibleRange = new DoubleRange(y[i].Min(), y[i].Max());
                }

                // An empty x list throws here in the same way, after all series have been built
                // but before the notifications below are raised.
                XVisibleRange = new DoubleRange(x.Min(), x.Max());

                // Raised by hand because GraphTitle and the rebuilt axes are not otherwise
                // announced to the view.
                RaisePropertyChanged("GraphTitle");
                RaisePropertyChanged("GraphTypeList");
                RaisePropertyChanged("ChartYAxes");
                RefreshAxes();
                RefreshCalculatedValues();
                GraphFieldsViewModel.RefreshGraphFieldData();
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + e.Message);
            }
        }

        /// <summary>
        /// Performs the same full rebuild as SetNewGraph, discarding any data appended since.
        /// </summary>
        public void ReAddGraph(string title, List<double> x, List<List<double>> y)
        {
            SetNewGraph(title, x, y);
        }

        /// <summary>
        /// To plot graph based on X and Y arrays
        /// </summary>
        /// <param name="x">X data array of doubles</param>
        /// <param name="y">Y data array of doubles</param>
        public void RefreshGraphData(List<double> x, List<List<double>> y)
        {
            try
            {
                // Invoke runs the update synchronously on the UI thread, so the bound collections
                // are changed only there and the caller waits until it is done.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The first data to arrive hides the busy dialog shown when measuring started.
                    IsBusy = false;
                    for (int i = 0; i < y.Count; i++)
                    {
                        // Existing series receive the new batch; an index beyond the current count
                        // means a new data column, which gets a fresh axis and series.
                        if (i < GraphPlots.Count)
                        {
                            (GraphPlots[i].DataSeries as XyDataSeries<double, double>).Append(x, y[i]);

                            #region Calculate visible range to fit graph

                            // Rescales the Y axis to the points that lie in the visible time
                            // window rather than to the whole history.
                            double min = double.MaxValue, max = double.MinValue;
                            var yvalue = GraphPlots[i].DataSeries.YValues as IList<double>;
                            var xvalue = GraphPlots[i].DataSeries.XValues as IList<double>;

                            // The reference is the last X appended, which may not be the largest,
                            // because unsorted data is accepted.
                            double xMax = xvalue[xvalue.Count - 1];
                            int j;
                            // Scans backwards for the first point older than the window. Example:
                            // X = 0..10 and window 3, so the scan stops at j = 6 (10 - 6 = 4 > 3),
                            // and indices 6 to 10 are used, including one point just outside the
                            // window. If no point is old enough, j ends at 0 and all points count.
                            for (j = xvalue.Count - 1; j > 0; j--)
                            {
                                if (xMax - xvalue[j] > latestGraphData.WindowSize)
                                {
                                    break;
                                }
                            }

                            for (int index = j; index < GraphPlots[i].DataSeries.Count; index++)
                            {
                                if (min > yvalue[index])
                                {
                                    min = yvalue[index];
                                }

                                if (max < yvalue[index])
                                {
                                    max = yvalue[index];
                                }
                            }

                            // Adds 5% headroom on each side; min 2 and max 12 give padding 0.5 and
                            // a range of 1.5 to 12.5. Constant data gives zero padding and a
                            // zero-width range.
                            double padding = (max - min) * 0.05;

                            ChartYAxes[i].VisibleRange = new DoubleRange(min - padding, max + padding);

                            #endregion Calculate visible range to fit graph
                        }
                        else
                        {
                            // As in SetNewGraph, a null legend list gives the fallback ids "Axis0",
                            // "Axis1", and so on. Unlike SetNewGraph, there is no guard on the colour
                            // lookup: a short legend list, or a missing colour resource, throws and
                            // ends the update for all remaining series.
                            var numericAxis = new NumericAxis
                            {
                                DrawMajorGridLines = DrawMajorGridLines,
                                DrawMinorGridLines = DrawMinorGridLines,
                                Id = latestGraphData.YAxisLegends?[i] ?? "Axis" + i,
                                AxisTitle = latestGraphData.YAxisLegends?[i] ?? "Axis" + i,
                                AxisBandsFill = AxisBandsFill
                            };

                            if (i % 2 == 0)
                            {
                                numericAxis.AxisAlignment = AxisAlignment.Left;
                            }
                            else
                            {
                                numericAxis.AxisAlignment = AxisAlignment.Right;
                            }

                            var lineRenderableSeries = new LineRenderableSeriesViewModel
                            {
                                YAxisId = latestGraphData.YAxisLegends?[i] ?? "Axis" + i,
                                DataSeries = new XyDataSeries<double, double>()
                            };

                            lineRenderableSeries.DataSeries.AcceptsUnsortedData = true;
                            lineRenderableSeries.DataSeries.SeriesName = latestGraphData.YAxisLegends?[i];
                            lineRenderableSeries.Stroke = (Color)(Application.Current.FindResource("BottomPane.Graph.Plot" + (i % 5)));
                            (lineRenderableSeries.DataSeries as XyDataSeries<double, double>).Append(x, y[i]);

                            // The new axis gets no VisibleRange here; it is autoscaled by the
                            // branch above on the next batch.
                            ChartYAxes.Add(numericAxis);

                            GraphPlots.Add(lineRenderableSeries);
                        }
                    }

                    // An empty batch leaves this at 0 and the X range where it is.
                    double maxXValue = 0.0;

                    if (x.Count > 0)
                    {
                        maxXValue = x[x.Count - 1];
                    }

                    if (AutoXVisibleRange && x.Count > 0)
                    {
                        XVisibleRange = CalculateTimeVisibleRange(maxXValue, latestGraphData.WindowSize, latestGraphData.xMinimum);
                    }

                    RefreshAxes();
                    RefreshCalculatedValues();
                    GraphFieldsViewModel.RefreshGraphFieldData();
                }));
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + e.Message);
            }
        }

        /// <summary>
        /// GraphTitle raises nothing itself, so the change is raised here.
        /// </summary>
        public void RefreshGraphTitle(string title)
        {
            GraphTitle = title;
            RaisePropertyChanged("GraphTitle");
        }

        public void UpdateGraphList()
        {
            RaisePropertyChanged("GraphTypeList");
            // -1 means no graph type is selected; the first entry is picked once the list is
            // refreshed.
            if (CurrentGraphType == -1)
            {
                CurrentGraphType = 0;
            }
        }

        #endregion Plotting of Graph

        #region Refresh Methods

        internal void RefreshAxes()
        {
            RaisePropertyChanged("XAxisTitle");
            RaisePropertyChanged("YAxisTitle");
        }

        internal void RefreshCalculatedValues()
        {
            // Only raises change notifications; nothing is computed in this class.
            RaisePropertyChanged("MinimumValue");
            RaisePropertyChanged("MaximumValue");
            RaisePropertyChanged("MeanValue");
        }

        #endregion Refresh Methods

        #region Supporting Methods

        /// <summary>
        /// Returns a fixed window [xMin, xMin + windowSize] until data reaches its end, then jumps
        /// in half-window steps aligned to multiples of half the window counted from zero. Example:
        /// window 10 and x 23 give half 5 and floor(18 / 5) = 3, so the range is 15 to 25; at x 25
        /// it moves to 20 to 30. The newest point therefore always lies in the upper half.
        /// </summary>
        private DoubleRange CalculateTimeVisibleRange(double xvalue, double windowSize, double xMin)
        {
            if (xvalue < windowSize + xMin)
            {
                return new DoubleRange(xMin, windowSize + xMin);
            }

            double halfWindow = windowSize * 0.5;
            double min = halfWindow * Math.Floor((xvalue - halfWindow) / halfWindow);
            double max = min + windowSize;

            // A zero window makes the division yield NaN, so the range collapses to 0 to 0.
            if (double.IsNaN(min) || double.IsNaN(max))
            {
                min = 0.0;
                max = 0.0;
            }

            return new DoubleRange(min, max);
        }

        #endregion Supporting Methods
    }
}
