/*
 * Writes a graph to a CSV file the user picks: optionally the sequence's sub-tool parameters first
 * (name, value, unit), then the title and, for each series, an X and a Y column under the X axis
 * title and the series' legend. Numbers are written with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SciChart.Charting.Model.ChartSeries;
using Utilities;

namespace SensorExpertGUI.ViewModel.Checkpoint
{
    public static class SciChartToFile
    {
        /// <summary>
        /// The file written by the last export.
        /// </summary>
        public static string FilePath { get; set; }

        /// <summary>
        /// Asks for the file and writes it; the task's result is false when the user cancelled.
        /// </summary>
        public static Task<bool> ExportGraphDataAsync(string graphTitle, string xAxisTitle, List<string> yAxisLegends,
            ObservableCollection<IRenderableSeriesViewModel> series, bool exportMeasurementInfo,
            Dictionary<string, List<string>> subToolParameters)
        {
            string defaultName = string.Concat((graphTitle ?? "Graph").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            string path = SaveAsDialogProvider.GetSaveDialogPopup(defaultName + ".csv", "CSV file (*.csv)|*.csv");
            if (path == string.Empty)
            {
                return Task.FromResult(false);
            }

            StringBuilder csv = new StringBuilder();
            if (exportMeasurementInfo && subToolParameters != null)
            {
                csv.AppendLine("Measurement Parameters");
                foreach (KeyValuePair<string, List<string>> parameter in subToolParameters)
                {
                    csv.AppendLine(string.Join(",", new[] { parameter.Key }.Concat(parameter.Value).Select(Field)));
                }
                csv.AppendLine();
            }

            csv.AppendLine(Field(graphTitle));
            List<string> header = new List<string>();
            for (int i = 0; i < series.Count; i++)
            {
                string legend = yAxisLegends != null && i < yAxisLegends.Count ? yAxisLegends[i] : series[i].DataSeries.SeriesName;
                header.Add(Field(xAxisTitle));
                header.Add(Field(legend));
            }
            csv.AppendLine(string.Join(",", header));

            int rows = series.Count == 0 ? 0 : series.Max(s => s.DataSeries.Count);
            for (int row = 0; row < rows; row++)
            {
                List<string> cells = new List<string>();
                foreach (IRenderableSeriesViewModel s in series)
                {
                    bool present = row < s.DataSeries.Count;
                    cells.Add(present ? Number(s.DataSeries.XValues[row]) : string.Empty);
                    cells.Add(present ? Number(s.DataSeries.YValues[row]) : string.Empty);
                }
                csv.AppendLine(string.Join(",", cells));
            }

            File.WriteAllText(path, csv.ToString());
            FilePath = path;
            return Task.FromResult(true);
        }

        private static string Number(object value)
        {
            return Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Quotes text holding a comma, quote or line break.
        /// </summary>
        private static string Field(string text)
        {
            text = text ?? string.Empty;
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}
