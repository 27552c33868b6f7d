using System.Collections.Generic;

namespace SensorExpertModel
{
    /// <summary>
    /// Graph parameters of the latest plotted data; shared by reference with the graph view models
    /// </summary>
    public class LatestGraphParameters
    {
        /// <summary>
        /// New LatestGraphParameters object with four empty info fields
        /// </summary>
        public LatestGraphParameters()
        {
            this.GraphTypeList = new List<string>();
            this.GraphTypeHelpPathList = new List<string>();
            this.GraphFieldNames = new string[4];
            this.GraphFieldValues = new string[4];
        }

        /// <summary>
        /// Gets or sets the graph types of the current measurement technique
        /// </summary>
        public List<string> GraphTypeList { get; set; }

        /// <summary>
        /// Gets or sets the help paths of the graph types
        /// </summary>
        public List<string> GraphTypeHelpPathList { get; set; }

        /// <summary>
        /// Gets or sets the index of the selected graph type in GraphTypeList
        /// </summary>
        public int CurrentGraphType { get; set; }

        /// <summary>
        /// Gets or sets the X axis title
        /// </summary>
        public string XAxisTitle { get; set; }

        /// <summary>
        /// Gets or sets the Y axis title
        /// </summary>
        public string YAxisTitle { get; set; }

        /// <summary>
        /// Gets or sets the legends of the Y series
        /// </summary>
        public List<string> YAxisLegends { get; set; }

        /// <summary>
        /// Gets or sets the window size
        /// </summary>
        public double WindowSize { get; set; }

        /// <summary>
        /// Gets or sets the X minimum
        /// </summary>
        public double xMinimum { get; set; }

        /// <summary>
        /// Gets or sets the names of the four info fields
        /// </summary>
        public string[] GraphFieldNames { get; set; }

        /// <summary>
        /// Gets or sets the values of the four info fields
        /// </summary>
        public string[] GraphFieldValues { get; set; }
    }
}
