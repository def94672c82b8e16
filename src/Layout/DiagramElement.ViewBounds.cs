/*
 * Maps a crop rectangle and a view state onto the rectangle the whole image would occupy, and
 * offers an empty virtual hook for crop drags. GetFullImageBounds turns the view's fractional
 * offset and size into viewport units. When the view and bounds aspect ratios differ beyond a
 * table tolerance, it fits a box with the bounds' aspect ratio into the viewport, keeps that box
 * inside the viewport, and scales from it. Otherwise it divides the bounds by the view's
 * fractional size.
 */
namespace Layout
{
  public abstract partial class DiagramElement
  {
    public static Rectangle2 GetFullImageBounds(
      Rectangle2 bounds,
      ImageViewState view)
    {
      if (!view.IsEmpty)
      {
        // OffsetX, OffsetY, Width and Height are treated as fractions of the viewport, so
        // multiplying by viewport size gives viewport units; e.g. OffsetX 0.25 on a 400-wide
        // viewport gives 100.
        Point2 offset = new Point2(view.OffsetX * view.Viewport.Width, view.OffsetY * view.Viewport.Height);
        double viewWidth = view.Viewport.Width * view.Width;
        double viewHeight = view.Viewport.Height * view.Height;
        Point2 anchor = new Point2(offset.X + ValueTable.GetDouble(16672) * viewWidth, offset.Y + ValueTable.GetDouble(16680) * viewHeight);
        // The width the view's aspect ratio would need at the bounds' height, minus the actual
        // width; e.g. a 2:1 view over 100x50 bounds gives 0.
        double aspectDelta = viewWidth / viewHeight * bounds.Height - bounds.Width;
        if (!(SingletonHolder062.Abs(aspectDelta) < ValueTable.GetDouble(16688)))
        {
          double fitWidth;
          double fitHeight;
          // A wider view ratio lets the view width govern, otherwise height governs; either way
          // the fitted box keeps the bounds' aspect ratio.
          if (viewWidth / viewHeight > bounds.Width / bounds.Height)
          {
            fitWidth = viewWidth;
            fitHeight = fitWidth * (bounds.Height / bounds.Width);
          }
          else
          {
            fitHeight = viewHeight;
            fitWidth = fitHeight * (bounds.Width / bounds.Height);
          }
          // The clamps run in order, so a box shrunk to viewport width can still shrink again by
          // height; both assume non-zero bounds width and height.
          if (fitWidth > view.Viewport.Width)
          {
            fitWidth = view.Viewport.Width;
            fitHeight = fitWidth * (bounds.Height / bounds.Width);
          }
          if (fitHeight > view.Viewport.Height)
          {
            fitHeight = view.Viewport.Height;
            fitWidth = fitHeight * (bounds.Width / bounds.Height);
          }
          // Checks whether the fitted box around the anchor crosses any viewport edge, in which
          // case the center is pulled inward before scaling.
          if (anchor.X + ValueTable.GetDouble(16696) * fitWidth > view.Viewport.Width || anchor.X - ValueTable.GetDouble(16704) * fitWidth < ValueTable.GetDouble(16712) || anchor.Y + ValueTable.GetDouble(16720) * fitHeight > view.Viewport.Height || anchor.Y - ValueTable.GetDouble(16728) * fitHeight < ValueTable.GetDouble(16736))
          {
            double centerX = ValueTable.GetDouble(16744);
            double centerY = ValueTable.GetDouble(16752);
            // Each axis is clamped independently: past the far edge it is pushed back from that
            // edge, past the near edge it is set from the box size, else it stays at the anchor.
            if (anchor.X + ValueTable.GetDouble(16760) * fitWidth > view.Viewport.Width)
              centerX = view.Viewport.Width - ValueTable.GetDouble(16768) * fitWidth;
            else if (anchor.X - ValueTable.GetDouble(16776) * fitWidth < ValueTable.GetDouble(16784))
              centerX = ValueTable.GetDouble(16792) * fitWidth;
            else
              centerX = anchor.X;
            if (anchor.Y + ValueTable.GetDouble(16800) * fitHeight > view.Viewport.Height)
              centerY = view.Viewport.Height - ValueTable.GetDouble(16808) * fitHeight;
            else if (anchor.Y - ValueTable.GetDouble(16816) * fitHeight < ValueTable.GetDouble(16824))
              centerY = ValueTable.GetDouble(16832) * fitHeight;
            else
              centerY = anchor.Y;
            // Scale is viewport width over fitted width, so a fit half as wide as the viewport
            // doubles the width; height follows the viewport's aspect ratio, not the bounds'.
            double scaledWidth = bounds.Width * (view.Viewport.Width / fitWidth);
            double scaledHeight = view.Viewport.Height / view.Viewport.Width * scaledWidth;
            double shiftX = centerX / view.Viewport.Width * scaledWidth;
            double shiftY = centerY / view.Viewport.Height * scaledHeight;
            return new Rectangle2(bounds.X - (shiftX - bounds.Width * ValueTable.GetDouble(16840)), bounds.Y - (shiftY - bounds.Height * ValueTable.GetDouble(16848)), scaledWidth, scaledHeight);
          }
          // Same scaling as the clamped branch, but positioned from the unclamped anchor.
          double resultWidth = bounds.Width * (view.Viewport.Width / fitWidth);
          double resultHeight = view.Viewport.Height / view.Viewport.Width * resultWidth;
          double originX = anchor.X / view.Viewport.Width * resultWidth;
          double originY = anchor.Y / view.Viewport.Height * resultHeight;
          return new Rectangle2(bounds.X - (originX - bounds.Width * ValueTable.GetDouble(16856)), bounds.Y - (originY - bounds.Height * ValueTable.GetDouble(16864)), resultWidth, resultHeight);
        }
        // Matching aspect ratios: bounds 100 wide at view Width 0.5 gives a width of 200, and
        // OffsetX 0.25 moves X back by 50.
        double unitWidth = bounds.Width / view.Width;
        double unitHeight = view.Viewport.Height / view.Viewport.Width * unitWidth;
        return new Rectangle2(bounds.X - unitWidth * view.OffsetX, bounds.Y - unitHeight * view.OffsetY, unitWidth, unitHeight);
      }
      // An empty view yields a rectangle built only from table values, ignoring bounds.
      return new Rectangle2(ValueTable.GetDouble(16872), ValueTable.GetDouble(16880), ValueTable.GetDouble(16888), ValueTable.GetDouble(16896));
    }

    /// <summary>
    /// This does nothing by default, so subclasses override it to react to a crop drag.
    /// </summary>
    public virtual void OnCropDrag(
      Point2 startPoint,
      Point2 currentPoint,
      Point2 previousPoint,
      double scaleX,
      double scaleY,
      Measurement measurement,
      System.Windows.Input.MouseEventArgs e,
      DiagramElement owner,
      Grade grade)
    {
    }
  }
}
