/*
 * Plain settable data naming a tool and its group, with a count, a rule type and a Position.
 */
namespace SensorExpertModel.SequenceValidation
{
    public class SequenceValidationRule
    {
        public string ToolGroup { get; set; }
        public string RelatedData { get; set;}
        public string ToolName { get; set; }
        public int Count { get; set; }
        public string RuleType { get; set; }
        public Position Position { get; set; }
    }
}
