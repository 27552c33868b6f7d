using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.RegisterMapDetails
{
    /// <summary>
    /// Class UIParameters.
    /// </summary>
    public class FieldUIParameters : IUIParameters
    {
        /// <summary>
        /// Control value member
        /// </summary>
        private double controlValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldUIParameters"/> class.
        /// </summary>
        public FieldUIParameters()
        {

        }

        public FieldUIParameters(FieldUIParameters fieldControl, bool isCopyValue)
        {
            this.ControlName = fieldControl.ControlName;
            this.ControlType = fieldControl.ControlType;
            this.DefaultValue = fieldControl.DefaultValue;
            if (isCopyValue)
            {
                this.ControlValue = fieldControl.ControlValue;
            }
            this.DisplayValues = fieldControl.DisplayValues;
            this.MaxValue = fieldControl.MaxValue;
            this.MinValue = fieldControl.MinValue;
            this.ValidValues = fieldControl.ValidValues;
            this.Visibility = fieldControl.Visibility;
        }

        #region Properties
        [IgnoreDataMember]
        public Field FieldReference
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the tool.
        /// </summary>
        /// <value>The name.</value>
        public string ControlName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the control.
        /// </summary>
        /// <value>The type.</value>
        public string ControlType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display values.
        /// </summary>
        /// <value>The display values.</value>
        public List<string> DisplayValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public List<double> ValidValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public double MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public double MinValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>The visibility.</value>
        public string Visibility
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the registers.
        /// </summary>
        /// <value>The registers.</value>
        public double ControlValue
        {
            get
            {
                return this.controlValue;
            }
            set
            {
                if (this.controlValue != value)
                {
                    this.controlValue = value;
                    if (this.FieldReference != null)
                    {
                        this.FieldReference.RegisterReference.UpdateRegisterOnFieldUpdate((long)this.ControlValue, this.FieldReference.StartBit, this.FieldReference.StopBit);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the default.
        /// </summary>
        /// <value>The value of the default.</value>
        public double DefaultValue
        {
            get;
            set;
        }

        #endregion
    }
}
