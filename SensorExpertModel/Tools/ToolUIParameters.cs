using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Class UIParameters.
    /// </summary>
    [DataContract]
    public class ToolUIParameters : IUIParameters
    {
        /// <summary>
        /// Control value member
        /// </summary>
        [DataMember]
        private double controlValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolUIParameters"/> class.
        /// </summary>
        public ToolUIParameters()
        {

        }

        public ToolUIParameters(ToolUIParameters toolControl, bool isCopyValue)
        {
            this.ControlName = toolControl.ControlName;
            this.ControlType = toolControl.ControlType;
            this.DefaultValue = toolControl.DefaultValue;
            this.DisplayValues = toolControl.DisplayValues;
            if (isCopyValue)
            {
                this.ControlValue = toolControl.ControlValue;
            }
            else
            {
                this.ControlValue = toolControl.DefaultValue;
            }
            this.MaxValue = toolControl.MaxValue;
            this.MinValue = toolControl.MinValue;
            this.ValidValues = toolControl.ValidValues;
            this.Visibility = toolControl.Visibility;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of the tool.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        public string ControlName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the control.
        /// </summary>
        /// <value>The type.</value>
        [DataMember]
        public string ControlType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the registers.
        /// </summary>
        /// <value>The registers.</value>
        [DataMember]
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
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the default.
        /// </summary>
        /// <value>The value of the default.</value>
        [DataMember]
        public double DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display values.
        /// </summary>
        /// <value>The display values.</value>
        [DataMember]
        public List<string> DisplayValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        [DataMember]
        public double MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        [DataMember]
        public double MinValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>The visibility.</value>
        [DataMember]
        public string Visibility
        {
            get;
            set;
        }

        public IToolControl ToolReference
        {
            get;
            set;
        }

        #endregion

        #region Fields
        /// <summary>
        /// Fields which is allows the Valid ControlValues
        /// </summary>
        [DataMember]
        public List<double> ValidValues
        {
            get; set;
        }
        #endregion

    }
}
