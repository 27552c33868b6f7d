/*
 * Bundles what a measurement handler needs to build graph data: the result count, the selected
 * graph ID, the sequence spec and the raw float results. The sequence and results can only be set
 * through the constructor.
 */
using System.Collections.Generic;
using SequenceSpec;

namespace Technique.Common
{
    /// <summary>
    /// Class to hold the plot settings like ExperimentSetup
    /// </summary>
    public class GraphPlotSettings
    {
        private int numTotalResults;
        public int NumTotalResults { get { return numTotalResults; } set { numTotalResults = value; } }
        private string graphID;
        public string GraphID
        {
            get { return graphID; }
            set { graphID = value; }
        }

        private SequenceSpec.SequenceSpec sequence;
        public SequenceSpec.SequenceSpec Sequence
        {
            get
            {
                return sequence;
            }
        }

        private List<float> firmwareResults;
        public List<float> FirmwareResults
        {
            get
            {
                return firmwareResults;
            }
        }

        /// <summary>
        /// resultsacquired becomes NumTotalResults and selectedGraphType becomes GraphID. The list
        /// is kept by reference, so later changes the caller makes to it show through
        /// FirmwareResults.
        /// </summary>
        public GraphPlotSettings(int resultsacquired, string selectedGraphType, SequenceSpec.SequenceSpec sequence, List<float> resultsFloatStream)
        {
            this.numTotalResults = resultsacquired;
            this.graphID = selectedGraphType;
            this.sequence = sequence;
            this.firmwareResults = resultsFloatStream;
        }

    }
}
