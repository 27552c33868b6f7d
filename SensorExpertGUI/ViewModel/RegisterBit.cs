/*
 * Holds one register bit as text plus a highlight flag that notifies bindings when it changes, so
 * a register's binary view can show each bit.
 */
using Utilities;

namespace SensorExpertGUI.ViewModel
{
    public class RegisterBit : PropertyChangeNotifierBase
    {
        bool isHighlighted;
        public string BitValue { get; set; }
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                isHighlighted = value;
                this.RaisePropertyChanged("IsHighlighted");
            }
        }
    }
}
