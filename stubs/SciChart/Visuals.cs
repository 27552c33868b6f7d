/*
 * Stand-in for SciChart's WPF visuals: NumericAxis holds a title and visible range, SciChartSurface
 * draws each line series as a polyline scaled to its Y axis' and the X axis' visible ranges (or to the
 * data when an axis has none), redrawing a few times a second while loaded.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using SciChart.Charting.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Data.Model;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Model")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Model.ChartSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Data.Model")]

namespace SciChart.Charting.Visuals.Axes
{
    public enum AxisAlignment
    {
        Default,
        Left,
        Right,
        Top,
        Bottom
    }

    public interface IAxis
    {
        string Id { get; set; }

        IRange VisibleRange { get; set; }
    }

    public class NumericAxis : Control, IAxis
    {
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register("VisibleRange",
            typeof(IRange), typeof(NumericAxis));

        public static readonly DependencyProperty AxisTitleProperty = DependencyProperty.Register("AxisTitle",
            typeof(object), typeof(NumericAxis));

        public string Id { get; set; }

        public IRange VisibleRange
        {
            get { return (IRange)GetValue(VisibleRangeProperty); }
            set { SetValue(VisibleRangeProperty, value); }
        }

        public object AxisTitle
        {
            get { return GetValue(AxisTitleProperty); }
            set { SetValue(AxisTitleProperty, value); }
        }

        /// <summary>
        /// These four members only store their values: this stub draws no grid lines, no axis bands
        /// and no axis at any alignment, whereas SciChart draws grid lines and axes.
        /// </summary>
        public bool DrawMajorGridLines { get; set; }

        public bool DrawMinorGridLines { get; set; }

        public Color AxisBandsFill { get; set; }

        public AxisAlignment AxisAlignment { get; set; }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    /// <summary>
    /// Declared for the namespace only; the surface draws LineRenderableSeriesViewModel items itself.
    /// </summary>
    public class FastLineRenderableSeries
    {
    }
}

namespace SciChart.Charting.Visuals
{
    using SciChart.Charting.Visuals.Axes;

    public class SciChartSurface : Control
    {
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register("RenderableSeries",
            typeof(IEnumerable), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register("YAxes",
            typeof(AxisCollection), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty XAxisProperty = DependencyProperty.Register("XAxis",
            typeof(IAxis), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, OnXAxisChanged));

        public static readonly DependencyProperty ChartTitleProperty = DependencyProperty.Register("ChartTitle",
            typeof(string), typeof(SciChartSurface), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The stub repaints every 250 ms while loaded rather than when data changes, so appended
        /// points can take up to a quarter second to appear; SciChart redraws when its data series
        /// change.
        /// </summary>
        readonly DispatcherTimer redraw = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };

        public SciChartSurface()
        {
            Background = Brushes.Transparent;
            redraw.Tick += (s, e) => InvalidateVisual();
            Loaded += (s, e) => redraw.Start();
            Unloaded += (s, e) => redraw.Stop();
        }

        public IEnumerable RenderableSeries
        {
            get { return (IEnumerable)GetValue(RenderableSeriesProperty); }
            set { SetValue(RenderableSeriesProperty, value); }
        }

        public AxisCollection YAxes
        {
            get { return (AxisCollection)GetValue(YAxesProperty); }
            set { SetValue(YAxesProperty, value); }
        }

        public IAxis XAxis
        {
            get { return (IAxis)GetValue(XAxisProperty); }
            set { SetValue(XAxisProperty, value); }
        }

        public string ChartTitle
        {
            get { return (string)GetValue(ChartTitleProperty); }
            set { SetValue(ChartTitleProperty, value); }
        }

        /// <summary>
        /// The X axis is not in the visual tree, so it takes the surface's DataContext for its bindings.
        /// </summary>
        static void OnXAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FrameworkElement axis)
            {
                axis.SetBinding(DataContextProperty, new Binding("DataContext") { Source = d });
            }
        }

        /// <summary>
        /// Only the chart title, the X axis title and LineRenderableSeriesViewModel items are drawn
        /// here; unlike SciChart, no tick labels, Y axis titles or other series types appear.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            Rect area = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Background, null, area);
            if (ChartTitle != null)
            {
                dc.DrawText(Text(ChartTitle), new Point(4, 2));
            }
            if (XAxis is NumericAxis xAxis && xAxis.AxisTitle != null)
            {
                dc.DrawText(Text(xAxis.AxisTitle.ToString()), new Point(4, Math.Max(0, ActualHeight - 16)));
            }
            if (RenderableSeries == null)
            {
                return;
            }
            foreach (LineRenderableSeriesViewModel series in RenderableSeries.OfType<LineRenderableSeriesViewModel>())
            {
                if (series.DataSeries == null || series.DataSeries.Count < 2)
                {
                    continue;
                }
                double[] x = series.DataSeries.XValues.Cast<object>().Select(v => Convert.ToDouble(v)).ToArray();
                double[] y = series.DataSeries.YValues.Cast<object>().Select(v => Convert.ToDouble(v)).ToArray();
                DoubleRange xRange = XAxis?.VisibleRange as DoubleRange ?? new DoubleRange(x.Min(), x.Max());
                DoubleRange yRange = YAxes?.FirstOrDefault(a => a.Id == series.YAxisId)?.VisibleRange as DoubleRange
                    ?? new DoubleRange(y.Min(), y.Max());
                StreamGeometry line = new StreamGeometry();
                using (StreamGeometryContext ctx = line.Open())
                {
                    for (int i = 0; i < x.Length; i++)
                    {
                        Point p = new Point(Scale(x[i], xRange, 0, area.Width), Scale(y[i], yRange, area.Height, 0));
                        if (i == 0)
                        {
                            ctx.BeginFigure(p, false, false);
                        }
                        else
                        {
                            ctx.LineTo(p, true, false);
                        }
                    }
                }
                dc.PushClip(new RectangleGeometry(area));
                dc.DrawGeometry(null, new Pen(new SolidColorBrush(series.Stroke), 1), line);
                dc.Pop();
            }
        }

        static double Scale(double value, DoubleRange range, double from, double to)
        {
            double span = range.Max - range.Min;
            return span == 0 ? (from + to) / 2 : from + (value - range.Min) / span * (to - from);
        }

        FormattedText Text(string text)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12,
                Foreground ?? Brushes.Gray, 1.0);
        }
    }
}
