/*
 * Holds a lower and upper bound as dependency properties so both can be bound in XAML.
 * NumberValidationRule reads them as its inclusive allowed range.
 */
using System.Windows;

namespace SensorExpertGUI.Reusables
{
    public class RangeDependencyClass : DependencyObject
    {
        /// <summary>
        /// Registered under the CLR names Max and Min. The metadata gives no default, so an unset
        /// limit reads as 0.0, and with neither set only 0 passes the range check.
        /// </summary>
        public static readonly DependencyProperty MaxLimitProperty =
        DependencyProperty.Register(nameof(Max),
            typeof(double), typeof(RangeDependencyClass),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty MinLimitProperty =
        DependencyProperty.Register(nameof(Min),
            typeof(double), typeof(RangeDependencyClass),
            new FrameworkPropertyMetadata());

        public double Max
        {
            get { return (double)GetValue(MaxLimitProperty); }
            set { SetValue(MaxLimitProperty, value); }
        }

        public double Min
        {
            get { return (double)GetValue(MinLimitProperty); }
            set { SetValue(MinLimitProperty, value); }
        }
    }
}
