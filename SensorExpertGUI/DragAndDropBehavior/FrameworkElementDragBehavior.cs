/*
 * Turns a press-and-leave gesture into a copy drag of the element's DataContext. Pressing the left
 * button sets a flag, releasing clears it, and leaving the element while the flag is set starts a
 * drag, but only when the DataContext implements IDragSource. During a copy drag, the feedback
 * handler briefly restyles the dragged DockPanel into a compact tool shape, captures it as the
 * cursor through CursorHelper, and then clears those local values again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interactivity;
using Utilities;

namespace SensorExpertGUI.DragAndDropBehavior
{
    /// <summary>
    /// A behavior class to support drag drop for GUI object
    /// </summary>
    public class FrameworkElementDragBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// True only between a left-button press on the element and the next release or leave.
        /// </summary>
        bool isMouseClicked = false;
        /// <summary>
        /// Rebuilt on every feedback event of a copy drag.
        /// </summary>
        Cursor customCursor;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FrameworkElementDragBehavior() { }

        /// <summary>
        /// Defines what happen when this behavior is attach to object
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MouseLeftButtonDown += new MouseButtonEventHandler(this.AssociatedObject_MouseLeftButtonDown);
            this.AssociatedObject.MouseLeftButtonUp += new MouseButtonEventHandler(this.AssociatedObject_MouseLeftButtonUp);
            this.AssociatedObject.MouseLeave += new MouseEventHandler(this.AssociatedObject_MouseLeave);
            this.AssociatedObject.GiveFeedback += new GiveFeedbackEventHandler(AssociatedObject_GiveFeedback);
        }

        /// <summary>
        /// Method to check whether mouse button is down
        /// </summary>
        protected void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Records the press only; a click that never leaves the element starts no drag.
            isMouseClicked = true;
        }

        /// <summary>
        /// Method to check whether mouse button is up
        /// </summary>>
        protected void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMouseClicked = false;
        }

        /// <summary>
        /// Method that will triggered when mouse is leaving associated object
        /// </summary>
        protected void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMouseClicked == true)
            {
                // Any DataContext that does not implement IDragSource is silently ignored.
                IDragSource dragSource = this.AssociatedObject.DataContext as IDragSource;

                if (dragSource != null)
                {      
                    DataObject dragData = new DataObject();
                    // The data is stored under the format named by dragSource.DataType, so a drop
                    // target must ask for that same format.
                    dragData.SetData(dragSource.DataType, this.AssociatedObject.DataContext);

                    // Blocks until the drop completes or is cancelled, and offers only Copy.
                    DragDrop.DoDragDrop(this.AssociatedObject, dragData, DragDropEffects.Copy);
                }
            }

            // Cleared in every case, so leaving again without a new press starts nothing.
            isMouseClicked = false;
        }

        /// <summary>
        /// Method for giving feedback during drag and drop activity
        /// </summary>
        private void AssociatedObject_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Only copy drags get the custom cursor; other effects keep the system cursors.
            if (e.Effects == DragDropEffects.Copy)
            {
                e.UseDefaultCursors = false;

                // Expects the source to be a DockPanel with an Image at child 0 and a TextBlock at
                // child 2; any other layout throws on the casts below.
                DockPanel dock = e.Source as DockPanel; //When dragging tool

                {
                     //Modify tool format for feedback
                    dock.Background = (Application.Current.FindResource("LeftPane.Dragging.Tool.Background") as SolidColorBrush);
                    // These fixed sizes set the size of the cursor image captured next.
                    dock.Height=40;
                    dock.Width = 176;
                    (dock.Children[0] as Image).Height = 18;
                    (dock.Children[0] as Image).Margin = new Thickness(10, 0, 0, 0);
                    (dock.Children[2] as TextBlock).FontSize = 12;
                    (dock.Children[2] as TextBlock).TextAlignment = TextAlignment.Left;
                    (dock.Children[2] as TextBlock).Padding = new Thickness(0);
                    (dock.Children[2] as TextBlock).Margin = new Thickness(5, 0, 0, 0);
                }

                // Captures the element while it still has the restyled look, so the cursor shows
                // the compact tool.
                customCursor = CursorHelper.CreateCursor(e.Source as UIElement);

                {
                    //Reset tool format after feedback cursor is created
                    dock.ClearValue(DockPanel.BackgroundProperty);
                    // ClearValue removes local values so style and inherited values apply again;
                    // any local values the element had before the drag are removed too.
                    dock.ClearValue(DockPanel.HeightProperty);
                    dock.ClearValue(DockPanel.WidthProperty);
                    (dock.Children[0] as Image).ClearValue(Image.HeightProperty);
                    (dock.Children[0] as Image).ClearValue(Image.MarginProperty);
                    (dock.Children[2] as TextBlock).ClearValue(TextBlock.FontSizeProperty);
                    (dock.Children[2] as TextBlock).ClearValue(TextBlock.TextAlignmentProperty);
                    (dock.Children[2] as TextBlock).ClearValue(TextBlock.PaddingProperty);
                    (dock.Children[2] as TextBlock).ClearValue(TextBlock.MarginProperty);

                }

                // Needed on every feedback event because UseDefaultCursors is off, so WPF does not
                // set a cursor itself.
                Mouse.SetCursor(customCursor);

                // Marks the feedback as handled so no other handler replaces this cursor.
                e.Handled = true;
            }
        }
    }
}
