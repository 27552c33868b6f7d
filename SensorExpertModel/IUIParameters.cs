using System.Collections.Generic;

namespace SensorExpertModel
{
    /// <summary>
    /// Interface IUIParameters
    /// </summary>
    public interface IUIParameters
    {
        /// <summary>
        /// Gets or sets the name of the tool.
        /// </summary>
        /// <value>The name.</value>
        string ControlName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the tool.
        /// </summary>
        /// <value>The type.</value>
        string ControlType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the default.
        /// </summary>
        /// <value>The value of the default.</value>
        double DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display values.
        /// </summary>
        /// <value>The display values.</value>
        List<string> DisplayValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        List<double> ValidValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        double MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        double MinValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the registers.
        /// </summary>
        /// <value>The registers.</value>
        double ControlValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>The visibility.</value>
        string Visibility
        {
            get;
            set;
        }

    }
}
