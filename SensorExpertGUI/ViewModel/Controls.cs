/*
 * Presents one parameter control (a sub-tool's or a register field's UI parameters) to the views:
 * its kind picks the template, and the value is offered as a number, as an index into the display
 * values (select) and as a check state (toggle). Every change writes through to the parameters.
 */
using System;
using System.Collections.Generic;
using SensorExpertModel;
using Utilities;

namespace SensorExpertGUI.ViewModel
{
    public class Controls : PropertyChangeNotifierBase
    {
        private IUIParameters parameters;

        public Controls(IUIParameters parameters)
        {
            this.parameters = parameters;
            // Kinds named outside ControlType are shown as custom, which has no template.
            ControlType type;
            ControlType = Enum.TryParse(parameters.ControlType, out type) ? type : ControlType.custom;
        }

        public ControlType ControlType { get; }

        public string ControlName => parameters.ControlName;

        public List<string> DisplayValues => parameters.DisplayValues;

        public List<double> ValidValues => parameters.ValidValues;

        public double MinValue => parameters.MinValue;

        public double MaxValue => parameters.MaxValue;

        public double DefaultValue => parameters.DefaultValue;

        public double ControlValue
        {
            get { return parameters.ControlValue; }
            set
            {
                parameters.ControlValue = value;
                RaisePropertyChanged("ControlValue");
                RaisePropertyChanged("SelectedIndex");
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Index of the valid value within 0.001 of ControlValue, or -1; setting it selects that valid value.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (ValidValues != null)
                {
                    for (int i = 0; i < ValidValues.Count; i++)
                    {
                        if (Math.Abs(ValidValues[i] - ControlValue) < 0.001)
                        {
                            return i;
                        }
                    }
                }
                return -1;
            }
            set
            {
                if (ValidValues != null && value >= 0 && value < ValidValues.Count)
                {
                    ControlValue = ValidValues[value];
                }
            }
        }

        /// <summary>
        /// A toggle is on when its value is not 0; switching it stores 1 or 0.
        /// </summary>
        public bool IsChecked
        {
            get { return ControlValue != 0; }
            set { ControlValue = value ? 1 : 0; }
        }

        public void ResetValue()
        {
            ControlValue = DefaultValue;
        }
    }
}
