/*
 * Exposes four fixed name and value slots read from a LatestGraphParameters object. Each getter
 * indexes straight into its name or value collection, so both need at least four entries. This
 * class raises nothing on its own when the data changes. RefreshGraphFieldData must be called
 * after the data changes so that bound views re-read all eight properties.
 */
using Utilities;
using SensorExpertModel;
using SensorExpertGUI.ViewModel.Commands;

namespace SensorExpertGUI.ViewModel.Checkpoint
{
    // This viewModel is to store the latest graph parameters for up
    // to 4 graphs
    // It is only used to display current values that graphs are showing
    public class GraphFieldsViewModel : PropertyChangeNotifierBase
    {
        /// <summary>
        /// Held by reference, so changes made to this same object appear on the next refresh.
        /// </summary>
        private LatestGraphParameters graphData;

        public string GraphField1Name { get => graphData.GraphFieldNames[0]; }
        public string GraphField2Name { get => graphData.GraphFieldNames[1]; }
        public string GraphField3Name { get => graphData.GraphFieldNames[2]; }
        public string GraphField4Name { get => graphData.GraphFieldNames[3]; }

        public string GraphField1Value { get => graphData.GraphFieldValues[0]; }
        public string GraphField2Value { get => graphData.GraphFieldValues[1]; }
        public string GraphField3Value { get => graphData.GraphFieldValues[2]; }
        public string GraphField4Value { get => graphData.GraphFieldValues[3]; }

        public GraphFieldsViewModel(LatestGraphParameters g)
        {
            graphData = g;
        }

        public void RefreshGraphFieldData()
        {
            RaisePropertyChanged("GraphField1Name");
            RaisePropertyChanged("GraphField2Name");
            RaisePropertyChanged("GraphField3Name");
            RaisePropertyChanged("GraphField4Name");

            RaisePropertyChanged("GraphField1Value");
            RaisePropertyChanged("GraphField2Value");
            RaisePropertyChanged("GraphField3Value");
            RaisePropertyChanged("GraphField4Value");
        }
    }
}
