/*
 * Stand-in for Telerik's RadMenu and RadMenuItem: a plain menu with checkable items whose Click is
 * a routed event and which run their Command when clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Horizontal menu holding RadMenuItem entries.
    /// </summary>
    public class RadMenu : ItemsControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadMenuItem;
        }
    }

    /// <summary>
    /// Menu entry: a checkable item toggles IsChecked before Click is raised, then Command runs.
    /// </summary>
    public class RadMenuItem : HeaderedItemsControl
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click",
            RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public static readonly DependencyProperty IsCheckableProperty = DependencyProperty.Register("IsCheckable",
            typeof(bool), typeof(RadMenuItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
            typeof(bool), typeof(RadMenuItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand), typeof(RadMenuItem), new PropertyMetadata(null));

        public event RadRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public bool IsCheckable
        {
            get { return (bool)GetValue(IsCheckableProperty); }
            set { SetValue(IsCheckableProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadMenuItem;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!e.Handled)
            {
                e.Handled = true;
                OnClick();
            }
        }

        /// <summary>
        /// Toggles a checkable item, raises Click and runs Command.
        /// </summary>
        protected virtual void OnClick()
        {
            if (IsCheckable)
            {
                IsChecked = !IsChecked;
            }
            RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
            // Command runs with a null parameter and only if CanExecute holds at click time; this
            // stub has no CommandParameter and does not follow CanExecuteChanged, unlike Telerik's
            // RadMenuItem, which passes its CommandParameter and disables itself while the command
            // cannot execute.
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }
}
