/*
 * Stand-in for SciChart's data model: ranges, the axis collection, XY data series and the line series
 * view model, with only the members SensorExpertGUI uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Data.Model
{
    public interface IRange
    {
    }

    /// <summary>
    /// A closed range of doubles.
    /// </summary>
    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }

        public double Max { get; }
    }
}

namespace SciChart.Charting.Model
{
    public class AxisCollection : ObservableCollection<IAxis>
    {
    }
}

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        bool AcceptsUnsortedData { get; set; }

        string SeriesName { get; set; }

        IList XValues { get; }

        IList YValues { get; }

        int Count { get; }
    }

    /// <summary>
    /// X and Y values appended in pairs; XValues/YValues are the backing lists (IList&lt;TX&gt;/IList&lt;TY&gt;).
    /// </summary>
    public class XyDataSeries<TX, TY> : IDataSeries
    {
        readonly List<TX> xValues = new List<TX>();
        readonly List<TY> yValues = new List<TY>();

        public bool AcceptsUnsortedData { get; set; }

        public string SeriesName { get; set; }

        public IList XValues => xValues;

        public IList YValues => yValues;

        public int Count => xValues.Count;

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            xValues.AddRange(x);
            yValues.AddRange(y);
        }
    }
}

namespace SciChart.Charting.Model.ChartSeries
{
    public interface IRenderableSeriesViewModel
    {
        IDataSeries DataSeries { get; set; }
    }

    /// <summary>
    /// A line drawn against the Y axis whose Id is YAxisId.
    /// </summary>
    public class LineRenderableSeriesViewModel : IRenderableSeriesViewModel
    {
        public IDataSeries DataSeries { get; set; }

        public string YAxisId { get; set; }

        public Color Stroke { get; set; } = Colors.SteelBlue;
    }
}
