using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// The canvas of the main window. It draws the current page through MainWindow.RenderCanvas and
    /// hands mouse presses, moves and releases on the page to the current DrawingSheet, in page
    /// coordinates (Y up) of the rectangle that FitToAspect gives the page.
    /// </summary>
    public class OnScreenDrawingView : FrameworkElement
    {
        public MainWindow HostWindow;
        private readonly VisualCollection visuals;

        public OnScreenDrawingView()
        {
            visuals = new VisualCollection(this);
            Focusable = true;
            AllowDrop = true;
        }

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent background makes the whole area take mouse input.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (HostWindow != null)
            {
                HostWindow.RenderCanvas(visuals, ActualWidth, ActualHeight);
            }
        }

        /// <summary>
        /// The page rectangle in this element and the point in page coordinates.
        /// </summary>
        private Vector2D ToPagePoint(Point position, out Rect page)
        {
            page = HostWindow.FitToAspect(new Rect(0, 0, ActualWidth, ActualHeight));
            return new Vector2D(position.X - page.X, page.Height - (position.Y - page.Y));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            if (HostWindow == null || !HostWindow.BeginCanvasGesture())
            {
                return;
            }
            Rect page;
            Vector2D point = ToPagePoint(e.GetPosition(this), out page);
            HostWindow.Document.CurrentPage.OnMouseDown(point, page.Width, page.Height, HostWindow.Document.Settings, e);
            CaptureMouse();
            InvalidateVisual();
            HostWindow.RefreshView();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            Rect page;
            Vector2D point = ToPagePoint(e.GetPosition(this), out page);
            DrawingSheet sheet = HostWindow.Document.CurrentPage;
            sheet.OnMouseMove(point, page.Width, page.Height, HostWindow.Document.Settings, e, HostWindow.IsSnapping);
            // A press on the empty page or a locked element selects nothing, so its drag changes
            // nothing; neither does a press that has not moved from where it began.
            if (sheet.Selection != QualityLevel.Draft && (point.X != sheet.PressPoint.X || point.Y != sheet.PressPoint.Y))
            {
                HostWindow.MarkCanvasChanged();
            }
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            ReleaseMouseCapture();
            Rect page;
            Vector2D point = ToPagePoint(e.GetPosition(this), out page);
            HostWindow.Document.CurrentPage.EndDrag(point, page.Width, page.Height, HostWindow.Document.Settings, e);
            HostWindow.EndCanvasGesture();
            InvalidateVisual();
            HostWindow.RefreshView();
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (HostWindow == null)
            {
                return;
            }
            Rect page;
            Vector2D point = ToPagePoint(e.GetPosition(this), out page);
            HostWindow.HandleCanvasDrop(e.Data.GetData(DataFormats.StringFormat), point, page.Width, page.Height);
        }
    }
}
