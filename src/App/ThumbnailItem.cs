using System.Windows;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// A list entry that shows a grid, shape or frame template drawn into its own size.
    /// </summary>
    public class ThumbnailItem : FrameworkElement
    {
        public DrawingObject Item;
        private readonly VisualCollection visuals;

        public ThumbnailItem(DrawingObject item)
        {
            Item = item;
            visuals = new VisualCollection(this);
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
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            // A copy centred and filling most of the tile, so the template itself keeps its place.
            DrawingObject preview = Item.Clone();
            preview.CenterX = 0.5;
            preview.CenterY = 0.5;
            preview.WidthScaleFactor = 0.8;
            preview.HeightScaleFactor = 0.8;
            visuals.Clear();
            ContainerVisual container = new ContainerVisual();
            preview.Render(container, ActualWidth, ActualHeight, Viewport.CreateDefault(), false, false, QualityLevel.Draft, 0, 0, null, null);
            visuals.Add(container);
        }
    }
}
