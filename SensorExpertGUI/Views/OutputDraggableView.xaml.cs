/*
 * Lets the user drag the output panel with the left mouse button within its parent. Press captures
 * the mouse and stores a window-relative anchor. Every move while dragging undoes any overshoot
 * past the parent's edges, then shifts a shared TranslateTransform by the cursor travel since the
 * anchor and advances the anchor. Release ends the drag and frees capture.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for OutputDraggableView.xaml
    /// </summary>
    public partial class OutputDraggableView : UserControl
    {
        /// <summary>
        /// Window-relative cursor position at the press or at the previous move, used as the base
        /// for the next delta.
        /// </summary>
        private Point anchorPoint;

        private Point currentPoint;

        private bool isInDrag;

        /// <summary>
        /// Holds the accumulated offset between drags, so each new drag continues from where the
        /// last one ended.
        /// </summary>
        private TranslateTransform transform = new TranslateTransform();

        public OutputDraggableView()
        {
            InitializeComponent();
        }

        private void Root_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isInDrag)
            {
                var contentPresenter = sender as FrameworkElement;

                // Retrieve the position of the mouse cursor, relative
                // to the window (this.currentPoint) and to this control.
                this.currentPoint = e.GetPosition(null);
                var relativeCurrentPoint = e.GetPosition(this);

                // The bounds checked here predate this move's shift. For example, a top edge at -8
                // gives a Y of -8, so the transform Y rises by 8.
                if (this.ElementPastBoundary(contentPresenter, out Vector pastEdgeVector))
                {
                    this.transform.X -= pastEdgeVector.X;
                    this.transform.Y -= pastEdgeVector.Y;
                }

                // With the anchor at (200,100) and the cursor at (190,120), X falls by 10 and Y
                // rises by 20.
                this.transform.X += this.currentPoint.X - this.anchorPoint.X;
                    this.transform.Y += this.currentPoint.Y - this.anchorPoint.Y;

                this.RenderTransform = this.transform;
                this.anchorPoint = this.currentPoint;
            }
        }

        /// <summary>
        /// Gives a zero vector and false when the parent is missing or not a FrameworkElement. If
        /// both opposite edges overflow, the left or top value overwrites the right or bottom one.
        /// </summary>
        private bool ElementPastBoundary(FrameworkElement frameworkElement, out Vector pastEdgeVector)
        {
            var isPastBoundary = false;
            pastEdgeVector = new Vector();
            if (!(frameworkElement.Parent is FrameworkElement parent))
            {
                return isPastBoundary;
            }

            // Get the boundaries of the popup relative to its parent.
            var elementBoundary =
                frameworkElement.TransformToAncestor(parent).TransformBounds(
                    new Rect(0.0, 0.0, frameworkElement.ActualWidth, frameworkElement.ActualHeight));

            if (elementBoundary.Right > parent.ActualWidth)
            {
                pastEdgeVector.X = elementBoundary.Right - parent.ActualWidth;
            }

            if (elementBoundary.Left < 0)
            {
                pastEdgeVector.X = elementBoundary.Left;
            }

            if (elementBoundary.Bottom > parent.ActualHeight)
            {
                pastEdgeVector.Y = elementBoundary.Bottom - parent.ActualHeight;
            }

            if (elementBoundary.Top < 0)
            {
                pastEdgeVector.Y = elementBoundary.Top;
            }

            if (pastEdgeVector.X != 0 || pastEdgeVector.Y != 0)
            {
                isPastBoundary = true;
            }

            return isPastBoundary;
        }

        private void Root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contentPresenter = sender as FrameworkElement;
            this.anchorPoint = e.GetPosition(null);
            // Capturing ensures moves are still received if the cursor outruns the panel during a
            // fast drag.
            contentPresenter.CaptureMouse();
            this.isInDrag = true;
            // Marking the event handled keeps the press from also reaching ancestors.
            e.Handled = true;
        }

        private void Root_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.isInDrag)
            {
                var contentPresenter = sender as FrameworkElement;
                contentPresenter.ReleaseMouseCapture();
                this.isInDrag = false;
                e.Handled = true;
            }
        }
    }
}
