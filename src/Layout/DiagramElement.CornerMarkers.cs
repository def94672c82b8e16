/*
 * Builds and draws small outlined markers at the four corners of a rectangle, and mirrors a
 * rectangle across the horizontal axis. CreateCornerMarkers turns the rectangle's corners into
 * four separate path geometries. DrawCornerMarkers feeds those geometries to a drawing context.
 * Every offset and the pen width come from ValueTable.GetDouble lookups, so the marker shapes
 * change only when those table entries change. GetFlippedRect stands apart from the marker code
 * and needs no particular call order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    public abstract partial class DiagramElement
    {
        /// <summary>
        /// Returns four geometries, each holding one figure that starts at a corner of bounds, runs
        /// through five offset points and ends on that same corner again. Nothing here clamps or
        /// checks bounds, so an empty or zero-size rectangle still yields four markers, stacked at
        /// the same or nearby points.
        /// </summary>
        public List<PathGeometry> CreateCornerMarkers(Rect bounds)
        {
            var ret = new List<PathGeometry>();

            // Top-left marker: the signs send the path right, then right and up, then left and up,
            // then left and down, then straight down, then back to the corner. The vertical moves
            // are sized by their own table entries, separate from the horizontal ones.
            Point topLeft = new Point(bounds.X, bounds.Y);
            var topLeftFigure = new PathFigure();
            topLeftFigure.StartPoint = topLeft;
            var topLeftSegments = new PathSegmentCollection();
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X + ValueTable.GetDouble(16408), topLeft.Y), true));
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X + ValueTable.GetDouble(16416), topLeft.Y - ValueTable.GetDouble(16424)), true));
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X - ValueTable.GetDouble(16432), topLeft.Y - ValueTable.GetDouble(16440)), true));
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X - ValueTable.GetDouble(16448), topLeft.Y + ValueTable.GetDouble(16456)), true));
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X, topLeft.Y + ValueTable.GetDouble(16464)), true));
            // The last segment returns to the start point, which closes the outline even though
            // IsClosed is left unset on the figure.
            topLeftSegments.Add(new LineSegment(new Point(topLeft.X, topLeft.Y), true));
            topLeftFigure.Segments = topLeftSegments;
            PathFigureCollection topLeftFigures = new PathFigureCollection();
            topLeftFigures.Add(topLeftFigure);
            PathGeometry topLeftGeometry = new PathGeometry();
            topLeftGeometry.Figures = topLeftFigures;
            ret.Add(topLeftGeometry);

            // Top-right marker starts with a move straight down from the corner, then follows the
            // same six-step pattern with its directions changed to suit this corner.
            Point topRight = new Point(bounds.X + bounds.Width, bounds.Y);
            var topRightFigure = new PathFigure();
            topRightFigure.StartPoint = topRight;
            var topRightSegments = new PathSegmentCollection();
            topRightSegments.Add(new LineSegment(new Point(topRight.X, topRight.Y + ValueTable.GetDouble(16472)), true));
            topRightSegments.Add(new LineSegment(new Point(topRight.X + ValueTable.GetDouble(16480), topRight.Y + ValueTable.GetDouble(16488)), true));
            topRightSegments.Add(new LineSegment(new Point(topRight.X + ValueTable.GetDouble(16496), topRight.Y - ValueTable.GetDouble(16504)), true));
            topRightSegments.Add(new LineSegment(new Point(topRight.X - ValueTable.GetDouble(16512), topRight.Y - ValueTable.GetDouble(16520)), true));
            topRightSegments.Add(new LineSegment(new Point(topRight.X - ValueTable.GetDouble(16528), topRight.Y), true));
            topRightSegments.Add(new LineSegment(new Point(topRight.X, topRight.Y), true));
            topRightFigure.Segments = topRightSegments;
            PathFigureCollection topRightFigures = new PathFigureCollection();
            topRightFigures.Add(topRightFigure);
            PathGeometry topRightGeometry = new PathGeometry();
            topRightGeometry.Figures = topRightFigures;
            ret.Add(topRightGeometry);

            // Bottom-right marker first steps left along the bottom edge, then follows the same
            // six-step pattern.
            Point bottomRight = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            var bottomRightFigure = new PathFigure();
            bottomRightFigure.StartPoint = bottomRight;
            var bottomRightSegments = new PathSegmentCollection();
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X - ValueTable.GetDouble(16536), bottomRight.Y), true));
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X - ValueTable.GetDouble(16544), bottomRight.Y + ValueTable.GetDouble(16552)), true));
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X + ValueTable.GetDouble(16560), bottomRight.Y + ValueTable.GetDouble(16568)), true));
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X + ValueTable.GetDouble(16576), bottomRight.Y - ValueTable.GetDouble(16584)), true));
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X, bottomRight.Y - ValueTable.GetDouble(16592)), true));
            bottomRightSegments.Add(new LineSegment(new Point(bottomRight.X, bottomRight.Y), true));
            bottomRightFigure.Segments = bottomRightSegments;
            PathFigureCollection bottomRightFigures = new PathFigureCollection();
            bottomRightFigures.Add(bottomRightFigure);
            PathGeometry bottomRightGeometry = new PathGeometry();
            bottomRightGeometry.Figures = bottomRightFigures;
            ret.Add(bottomRightGeometry);

            // Bottom-left marker first steps up along the left edge, then follows the same
            // six-step pattern.
            Point bottomLeft = new Point(bounds.X, bounds.Y + bounds.Height);
            var bottomLeftFigure = new PathFigure();
            bottomLeftFigure.StartPoint = bottomLeft;
            var bottomLeftSegments = new PathSegmentCollection();
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X, bottomLeft.Y - ValueTable.GetDouble(16600)), true));
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X - ValueTable.GetDouble(16608), bottomLeft.Y - ValueTable.GetDouble(16616)), true));
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X - ValueTable.GetDouble(16624), bottomLeft.Y + ValueTable.GetDouble(16632)), true));
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X + ValueTable.GetDouble(16640), bottomLeft.Y + ValueTable.GetDouble(16648)), true));
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X + ValueTable.GetDouble(16656), bottomLeft.Y), true));
            bottomLeftSegments.Add(new LineSegment(new Point(bottomLeft.X, bottomLeft.Y), true));
            bottomLeftFigure.Segments = bottomLeftSegments;
            PathFigureCollection bottomLeftFigures = new PathFigureCollection();
            bottomLeftFigures.Add(bottomLeftFigure);
            PathGeometry bottomLeftGeometry = new PathGeometry();
            bottomLeftGeometry.Figures = bottomLeftFigures;
            ret.Add(bottomLeftGeometry);

            // List order is top-left, top-right, bottom-right, bottom-left, and callers that index
            // into the result depend on it.
            return ret;
        }
        /// <summary>
        /// Regenerates the geometries on every call instead of caching them, so a change to bounds
        /// shows up on the next draw. Each marker is filled and stroked in solid black.
        /// </summary>
        public void DrawCornerMarkers(DrawingContext dc, Rect bounds)
        {
            List<PathGeometry> geometries = CreateCornerMarkers(bounds);
      
            foreach (PathGeometry geometry in geometries)
                dc.DrawGeometry(Brushes.Black, new Pen(Brushes.Black, ValueTable.GetDouble(16664)), geometry);
        }

        /// <summary>
        /// Negates the vertical span so the result is the mirror image across the x-axis. For
        /// example, X=10, Y=5, Width=20, Height=30 covers y from 5 to 35 and becomes Rect(10, -35,
        /// 20, 30), which covers -35 to -5. Width and height pass through unchanged, so if either
        /// is negative the Rect constructor throws.
        /// </summary>
        public static Rect GetFlippedRect(Rectangle2 data)
        {
            return new Rect(data.X, -(data.Y + data.Height), data.Width, data.Height);
        }
       
    }
}
