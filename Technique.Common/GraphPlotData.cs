/*
 * Holds the data for one graph: a jagged array of plotted values with one row per series label,
 * plus a parallel set of info-panel labels and their text values. CreateValueItems must run before
 * UpdateValueItem, and CreateInfoPanelItems before UpdateInfoPanelItem, because the update methods
 * index into the arrays those calls allocate. Each update call fills one sample across all series,
 * or one info entry by its label.
 */
using System;
using System.Collections.Generic;

namespace Technique.Common
{
    public class GraphPlotData
    {
       
       //This array stores the various values corresponding to each column label 
        double[][] plotValues;
        /// <summary>
        /// Indexed as [series][sample], where the series matches the position in PlotLabels.
        /// </summary>
        public double[][] PlotValues
        {
            get { return plotValues; }
            set { plotValues = value; }
        }


        private string[] infoLabels;
        private string[] infoValues;
        private string[] plotLabels;
        public string[] PlotLabels
        {
            get { return plotLabels; }
            set { plotLabels = value; }
        }

        public string[] InfoLabels { get { return infoLabels; } }
        public string[] InfoValues { get { return infoValues; } }
        private List<string> graphTypeHelpPaths;
        public List<string> GraphTypeHelpPaths { get { return graphTypeHelpPaths; } }
        double windowSize;
        double minimumX;
        int numTotalResults;
        public GraphPlotData()
        {
            
        }
        public double WindowSize { get { return windowSize; } set { windowSize = value; } }
        public double MinimumX { get { return minimumX; } set { minimumX = value; } }

        public int NumTotalResults { get { return numTotalResults; } set { numTotalResults = value; } }

        /// <summary>
        /// Replaces any earlier data with one zero-filled row of numresults entries per label; for
        /// example, labels {"X","Y"} with numresults 3 give two rows of three zeros.
        /// </summary>
        public void CreateValueItems(string[] valueLabels, int numresults)
        {
            PlotLabels = valueLabels;
            PlotValues = new double[valueLabels.Length][];
            for (int i = 0; i < valueLabels.Length; i++)
            {
                PlotValues[i] = new double[numresults];
            }
           
        }

        /// <summary>
        /// Writes one sample column: values[i] goes into series i at position index. If values is
        /// longer than the number of series, or index is not below numresults, an
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        public void UpdateValueItem(float[] values, int index)
        {
            for (int i = 0; i < values.Length; i++)
            {
                PlotValues[i][index] = values[i];
            }
        }

        public void CreateInfoPanelItems(string[] infoPanelLabels)
        {
            infoLabels = infoPanelLabels;
            infoValues = new string[infoPanelLabels.Length];

            for (int i = 0; i < infoPanelLabels.Length; i++)
            {
                infoValues[i] = String.Empty;
            }
        }

        /// <summary>
        /// The search stops at the first matching label, so with duplicate labels only the first is
        /// set. Because break leaves i below Length, i equal to Length after the loop means there
        /// was no match.
        /// </summary>
        public void UpdateInfoPanelItem(string item, string value)
        {
            int i = 0;
            for (; i < infoLabels.Length; i++)
            {
                if (infoLabels[i] == item)
                {
                    infoValues[i] = value;
                    break;
                }
            }

            if (i == infoLabels.Length)
            {
                throw new ArgumentException(String.Format("{0} is not present", item), "item");
            }
        }

    }
}
