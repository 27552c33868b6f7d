/*
 * Presents one register field: its name, description, bit span and value control.
 */
using SensorExpertModel.RegisterMapDetails;

namespace SensorExpertGUI.ViewModel
{
    public class FieldsViewModel
    {
        private Field field;

        public FieldsViewModel(Field field)
        {
            this.field = field;
            Controls = new Controls(field.FieldControl);
        }

        public string FieldName => field.FieldName;

        public string Description => field.Description;

        public int StartBit => field.StartBit;

        public int StopBit => field.StopBit;

        public Controls Controls { get; }
    }
}
