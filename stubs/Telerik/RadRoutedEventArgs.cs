/*
 * Stand-in for Telerik's routed event arguments: only the members the callers use. It also maps the
 * Telerik XAML namespace onto the stand-in controls.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows
{
    /// <summary>
    /// Handles a Telerik routed event.
    /// </summary>
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    /// <summary>
    /// Routed event data raised by the stand-in controls.
    /// </summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
