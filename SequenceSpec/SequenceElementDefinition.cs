/*
 * Data-contract description of a sequence: a SequenceSpec lists its steps, and each step has a
 * name and a list of SubToolValues entries, each pairing a sub-tool name with its values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SequenceSpec
{
    [DataContract()]
    public class SequenceSpec
    {
        [DataMember()]
        public List<SequenceStep> SequenceSteps { get; set; }
    }

    [DataContract()]
    public class SequenceStep
    {
        [DataMember()]
        public string StepName { get; set; }
        [DataMember()]
        public List<SubToolValues> StepValues { get; set; }
    }

    [DataContract()]
    public class SubToolValues
    {
        [DataMember()]
        public string SubToolName { get; set; }
        [DataMember()]
        public string SubToolValue { get; set; }
        /// <summary>
        /// A separate string from SubToolValue, so both are serialized together and neither is
        /// derived from the other here.
        /// </summary>
        [DataMember()]
        public string SubToolUIValue { get; set; }
    }
}
