using System.Collections.Generic;

namespace GraphDataConverter
{
    /// <summary>
    /// Plot data of one batch of results: column 0 of the handler's plot values is X, the others are Y series
    /// </summary>
    public class GraphData
    {
        /// <summary>
        /// New empty GraphData object
        /// </summary>
        public GraphData()
        {
            this.XAxisSeries = new List<double>();
            this.YAxesSeries = new List<List<double>>();
            this.YAxesLegends = new List<string>();
            this.InfoPaneNames = new string[4];
            this.InfoPaneValues = new string[4];
        }

        /// <summary>
        /// Gets or sets the X values
        /// </summary>
        public List<double> XAxisSeries { get; set; }

        /// <summary>
        /// Gets or sets the Y series
        /// </summary>
        public List<List<double>> YAxesSeries { get; set; }

        /// <summary>
        /// Gets or sets the X legend
        /// </summary>
        public string XAxisLegend { get; set; }

        /// <summary>
        /// Gets or sets the legends of the Y series
        /// </summary>
        public List<string> YAxesLegends { get; set; }

        /// <summary>
        /// Gets or sets the Y axis title
        /// </summary>
        public string YAxisTitle { get; set; }

        /// <summary>
        /// Gets or sets the window size
        /// </summary>
        public double WindowSize { get; set; }

        /// <summary>
        /// Gets or sets the X minimum
        /// </summary>
        public double xMinimum { get; set; }

        /// <summary>
        /// Gets or sets the names of the four info panes
        /// </summary>
        public string[] InfoPaneNames { get; set; }

        /// <summary>
        /// Gets or sets the values of the four info panes
        /// </summary>
        public string[] InfoPaneValues { get; set; }
    }
}
