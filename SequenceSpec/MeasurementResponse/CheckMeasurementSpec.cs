/*
 * Data-contract types for the results of a measurement sequence: one MeasurementSequenceResponse
 * holds a list of MeasurementResponse entries, each with a step's name, error code and response
 * text.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace SequenceSpec.MeasurementResponse
{
    [DataContract()]
    public class MeasurementSequenceResponse
    {
        [DataMember()]
        public List<MeasurementResponse> MeasurementResponse { get; set; }
        [DataMember()]
        public int ReadInterval { get; set; }
    }

    [DataContract()]
    public class MeasurementResponse
    {
        [DataMember()]
        public string StepName { get; set; }
        /// <summary>
        /// These classes only carry this integer and do not interpret it.
        /// </summary>
        [DataMember()]
        public int ErrorCode { get; set; }
        [DataMember()]
        public string Response { get; set; }
    }
}
