/*
 * Stand-in for Telerik's RadBusyIndicator: shows its content and, while IsBusy is true, lays a
 * translucent overlay showing BusyContent over it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Shows BusyContent over its content while IsBusy is true.
    /// </summary>
    public class RadBusyIndicator : ContentControl
    {
        /// <summary>
        /// The overlay appears the moment IsBusy turns true and holds only BusyContent, with no
        /// delay and no progress animation, unlike Telerik's RadBusyIndicator, which waits for
        /// DisplayAfter and shows an animated progress indicator.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy",
            typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register("BusyContent",
            typeof(object), typeof(RadBusyIndicator), new PropertyMetadata("Loading..."));

        public RadBusyIndicator()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            var busy = new FrameworkElementFactory(typeof(ContentPresenter));
            busy.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            busy.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            busy.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(BusyContentProperty));
            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0xC0, 0xFF, 0xFF, 0xFF)));
            overlay.SetBinding(VisibilityProperty, new Binding("IsBusy")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            overlay.AppendChild(busy);
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(overlay);
            Template = new ControlTemplate(typeof(RadBusyIndicator)) { VisualTree = grid };
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }
}
