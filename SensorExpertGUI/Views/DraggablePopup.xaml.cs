/*
 * Lets the user drag this popup with the left mouse button while keeping it inside its parent.
 * Button-down records a window-relative anchor, captures the mouse and starts the drag. Each move
 * first pulls the shared TranslateTransform back by any overshoot past the parent's edges, then
 * adds the cursor's movement since the anchor. Button-up releases capture. While the showHelp
 * toggle is checked, dragging is refused, and checking it snaps the popup back to its untranslated
 * position.
 */
namespace SensorExpertGUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for DraggablePopup.xaml
    /// </summary>
    public partial class DraggablePopup : UserControl
    {
        /// <summary>
        /// Registered as an attached string property, so other elements can carry CurrentPage too,
        /// while this class also exposes it through an instance wrapper.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.RegisterAttached(
            "CurrentPage",
            typeof(string),
            typeof(DraggablePopup));

        /// <summary>
        /// Window-relative cursor position at the start of the drag or at the last processed move;
        /// each move adds only the distance from this point.
        /// </summary>
        private Point anchorPoint;

        private Point currentPoint;

        /// <summary>
        /// True only between a left-button press on the root and its release, and cleared when help
        /// is shown.
        /// </summary>
        private bool isInDrag;

        /// <summary>
        /// A single transform that keeps the total offset across drags, so the popup stays where it
        /// was dropped.
        /// </summary>
        private TranslateTransform transform = new TranslateTransform();

        public DraggablePopup()
        {
            this.InitializeComponent();
        }

        public string CurrentPage
        {
            get => (string)this.GetValue(CurrentPageProperty);
            set => this.SetValue(CurrentPageProperty, value);
        }

        private void Root_MouseMove(object sender, MouseEventArgs e)
        {
            // Showing help cancels any drag in progress and releases its capture, so moves are
            // ignored until the button is pressed again.
            if (this.showHelp.IsChecked.HasValue && this.showHelp.IsChecked.Value)
            {
                this.isInDrag = false;
                (sender as FrameworkElement).ReleaseMouseCapture();
                return;
            }

            if (!this.isInDrag)
            {
                return;
            }

            var contentPresenter = sender as FrameworkElement;

            // Retrieve the position of the mouse cursor, relative
            // to the window (this.currentPoint) and to this control.
            this.currentPoint = e.GetPosition(null);
            var relativeCurrentPoint = e.GetPosition(this);

            // The overshoot is measured from the bounds before this move's delta is added, so an
            // overshoot is undone on the next move. For example, with a parent 400 wide and the
            // right edge at 410, the vector X is 10 and the transform X drops by 10.
            if (this.ElementPastBoundary(contentPresenter, out Vector pastEdgeVector))
            {
                this.transform.X -= pastEdgeVector.X;
                this.transform.Y -= pastEdgeVector.Y;
            }

            // With the anchor at (100,50) and the cursor at (130,45), the offset grows by 30 in X
            // and shrinks by 5 in Y.
            this.transform.X += this.currentPoint.X - this.anchorPoint.X;
            this.transform.Y += this.currentPoint.Y - this.anchorPoint.Y;

            this.RenderTransform = this.transform;

            // Moving the anchor keeps each delta incremental; without it, every move would re-add
            // the whole distance since the press.
            this.anchorPoint = this.currentPoint;
        }

        /// <summary>
        /// Returns false with a zero vector when Parent is not a FrameworkElement, null included.
        /// Positive components mean past the right or bottom edge, and negative ones mean past the
        /// left or top edge.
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

            // The left test runs after the right test, so an element wider than its parent that
            // overflows both sides is corrected by its left overflow.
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

            // Retrieve the position of the mouse cursor, relative to the window,
            // when a drag operation starts.
            this.anchorPoint = e.GetPosition(null);

            // Capture keeps move and up events arriving at this element even when the cursor
            // leaves it.
            contentPresenter.CaptureMouse();
            this.isInDrag = true;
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

        /// <summary>
        /// Setting both offsets to zero returns the popup to its layout position whenever help is
        /// turned on.
        /// </summary>
        private void ShowHelp_Checked(object sender, RoutedEventArgs e)
        {
            if (this.showHelp.IsChecked.HasValue && this.showHelp.IsChecked.Value)
            {
                this.transform.X = 0.0;
                this.transform.Y = 0.0;

                this.RenderTransform = this.transform;
            }
        }
    }
}
