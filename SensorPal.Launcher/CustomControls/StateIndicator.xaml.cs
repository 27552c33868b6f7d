/*
 * Draws a status dot: the ellipse in the markup binds its fill to this control's BrushColor
 * property, so assigning a brush recolours the indicator.
 */
using System.Windows;
using System.Windows.Controls;

namespace SensorPal.Launcher.CustomControls
{
    /// <summary>
    /// Interaction logic for StateIndicator.xaml
    /// </summary>
    public partial class StateIndicator : UserControl
    {
        /// <summary>
        /// Registered under the name "BrushColor", which the binding uses. There is no default
        /// value, so the dot stays unfilled until a brush is set.
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("BrushColor",
            typeof(System.Windows.Media.Brush), typeof(StateIndicator),
            new PropertyMetadata());

        public System.Windows.Media.Brush BrushColor
        {
            get { return (System.Windows.Media.Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public StateIndicator()
        {
            InitializeComponent();
        }
    }
}
