/*
 * Stores any object in its Data dependency property, so XAML can declare it as a resource and bind
 * through it. As a Freezable it takes part in bindings like other WPF resources.
 */
using System.Windows;

namespace SensorExpertGUI.Reusables
{
    public class RangeDataContextBinding : Freezable
    {
        /// <summary>
        /// WPF calls this when it copies or clones the Freezable, so it must return a new instance
        /// of this exact type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new RangeDataContextBinding();
        }

        /// <summary>
        /// Defaults to null and has no change callback, so it only holds whatever is bound or
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
        DependencyProperty.Register("Data", typeof(object),
        typeof(RangeDataContextBinding), new PropertyMetadata(null));

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
    }
}
