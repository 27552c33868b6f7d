/*
 * The drop side of drag and drop, attached to the work area's ItemsControl. The element's
 * DataContext is the IDropTarget. Dropped data of the target's DataType goes to Drop when it comes
 * from elsewhere (a toolbox tool) and to Rearrange when it is already one of the items. The
 * insertion index is the position of the item under the pointer, or -1 (append) when the pointer is
 * past the items; for Rearrange it is counted after the moved item has been taken out.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace SensorExpertGUI.DragAndDropBehavior
{
    /// <summary>
    /// A behavior class to accept dropped GUI objects
    /// </summary>
    public class FrameworkElementDropBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public FrameworkElementDropBehavior() { }

        /// <summary>
        /// Defines what happen when this behavior is attach to object
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.AllowDrop = true;
            this.AssociatedObject.DragOver += new DragEventHandler(this.AssociatedObject_DragOver);
            this.AssociatedObject.Drop += new DragEventHandler(this.AssociatedObject_Drop);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.DragOver -= new DragEventHandler(this.AssociatedObject_DragOver);
            this.AssociatedObject.Drop -= new DragEventHandler(this.AssociatedObject_Drop);
        }

        /// <summary>
        /// Offers a copy only for data the target accepts.
        /// </summary>
        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            IDropTarget target = this.AssociatedObject.DataContext as IDropTarget;
            e.Effects = (target != null && e.Data.GetDataPresent(target.DataType)) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            IDropTarget target = this.AssociatedObject.DataContext as IDropTarget;
            if (target == null || !e.Data.GetDataPresent(target.DataType))
            {
                return;
            }

            object data = e.Data.GetData(target.DataType);
            ItemsControl itemsControl = this.AssociatedObject as ItemsControl;
            int index = -1;
            if (itemsControl != null)
            {
                // The item container under the pointer gives the insertion position.
                DependencyObject element = e.OriginalSource as DependencyObject;
                while (element != null && !(element is ListBoxItem || element is ContentPresenter && VisualTreeHelper.GetParent(element) is Panel))
                {
                    element = VisualTreeHelper.GetParent(element);
                }
                if (element != null)
                {
                    index = itemsControl.ItemContainerGenerator.IndexFromContainer(element);
                }
            }

            int currentIndex = itemsControl != null ? itemsControl.Items.IndexOf(data) : -1;
            if (currentIndex >= 0)
            {
                // The moved item is removed before it is inserted again.
                if (index > currentIndex)
                {
                    index--;
                }
                target.Rearrange(data, index);
            }
            else
            {
                target.Drop(data, index);
            }
            e.Handled = true;
        }
    }
}
