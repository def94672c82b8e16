/*
 * Renders the document's page into a visual collection, placed at a fitted rectangle and clipped
 * to the given area, and refreshes page and option controls while input is locked.
 */
namespace App {
    public partial class MainWindow : System.Windows.Window {
        public void RenderCanvas(System.Windows.Media.VisualCollection visuals, double width, double height) {
            // Clearing first leaves only the newly built visual in the collection after each call.
            visuals.Clear();
            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
            drawingVisual.Clip = new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, width, height));
            System.Windows.Rect bounds = FitToAspect(new System.Windows.Rect(0, 0, width, height));
            System.Windows.Media.ContainerVisual containerVisual = new System.Windows.Media.ContainerVisual();
            // Shifts the page to the fitted rectangle's top-left, so a result at (40, 0) moves it
            // 40 right.
            containerVisual.Offset = new System.Windows.Vector(bounds.X, bounds.Y);
            System.Windows.Media.ContainerVisual pageVisual = new System.Windows.Media.ContainerVisual();
            document.RenderPage(pageVisual, bounds.Width, bounds.Height, false, 0, 100, null);
            containerVisual.Children.Add(pageVisual);
            drawingVisual.Children.Add(containerVisual);
            visuals.Add(drawingVisual);
        }
        public void RefreshView() {
            // Input stays locked during both updates and is released only when isLoaded is true;
            // otherwise it remains locked.
            isInputLocked = true;
            UpdatePageControls();
            UpdateOptionPanels();
            if (isLoaded) {
                isInputLocked = false;
            }
        }
    }
}
