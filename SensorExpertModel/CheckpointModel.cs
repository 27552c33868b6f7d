using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SensorExpertModel
{
    /// <summary>
    /// Model class to hold checkpoint details
    /// </summary>
    [DataContract]
    public class CheckpointModel
    {
        [DataMember]
        public string CheckpointName { get; set; }
        [DataMember]
        public DateTime TimeofCreation { get; set; }
        [DataMember]
        public MeasurementSequence MeasurementSequence { get; set; }

        //Graph Values
        /// <summary>
        /// Raw Register Data which are data received from DUT for plotting the graphs
        /// </summary>
        [DataMember]
        public List<long> RawRegisterData { get; set; }

        /// <summary>
        /// Getting the plotted X Graph Value
        /// </summary>
        [DataMember]
        public List<double> GraphXValue { get; set; }

        [DataMember]
        public List<List<double>> GraphYValue { get; set; }

        public List<double> CurrentGraphXValue { get; set; }

        public List<List<double>> CurrentGraphYValue { get; set; }
    }
}
