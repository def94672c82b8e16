/*
 * Holds the shared geometry, editing and persistence behaviour of a drawable element whose
 * position and size are stored as fractions of its container and turned into pixels on demand.
 * Points use a y-up standard system, and FlipToScreen and CreateTransform convert them into WPF's
 * y-down coordinates, with the element's local origin at its own center. Hit testing, edge
 * resizing with snapping (DragHandle) and picture crop, scale and pan editing (ResizeByHandle,
 * ComputeResizedBounds) map pointer positions into the element's local frame through the inverse
 * of CreateTransform, change bounds there, and then write back a new center, new scale factors or
 * new picture settings. The handle helpers build selection chrome geometry directly in WPF
 * coordinates around a given rect, and WriteState and ReadState move the base fields through a
 * dictionary under short string keys.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;

namespace App
{
    /// <summary>
    /// Abstract base for drawable elements: subclasses supply rendering, hit testing, cloning and a
    /// name, while this class keeps the fractional placement state and the coordinate conversions
    /// they share. Create builds the concrete subclass for a BlendMode value.
    /// </summary>
    public abstract class DrawingObject
    {
        /// <summary>
        /// Loaded once from the application's pack resources when the class is first used, and
        /// shared by every instance; DrawRotateHandle paints it at 14 by 14 pixels on the rotate
        /// handle.
        /// </summary>
        public static BitmapImage RotateHolderImage = new BitmapImage(new Uri("pack://application:,,,/Images/rotate_holder.png"));
        /// <summary>
        /// Shared placeholder bitmap; DrawEmptyImage compares its Width/Height ratio with the
        /// target rect to decide which side to fill.
        /// </summary>
        public static BitmapImage EmptyImage = new BitmapImage(new Uri("pack://application:,,,/Images/UserInterface/empty-image.png"));

        public double Opacity;              // opacity
        /// <summary>
        /// Measured from the left edge, so 0.5 of a 1000 pixel wide container puts the center at x
        /// = 500.
        /// </summary>
        public double CenterX;              // center x coordinate as a fraction of the width of the element
        /// <summary>
        /// Measured from the bottom edge, because CenterInPixels works in y-up coordinates and
        /// FlipToScreen later turns y into height - y.
        /// </summary>
        public double CenterY;              // center y coordinate as a fraction of the height of the element
        /// <summary>
        /// CreateTransform passes this value, negated, straight to RotateTransform as degrees,
        /// while RotationAngle and IsUnrotated first run it through CodeFormatter.
        /// </summary>
        public int RotationStep;            // rotation angle
        /// <summary>
        /// ComputeWidth multiplies the container width by this fraction, so 0.5 in a 1000 pixel
        /// container gives 500 pixels.
        /// </summary>
        public double WidthScaleFactor;     // width of the element as a fraction of the width of its container
        /// <summary>
        /// Only read by ComputeHeight when IsScaledByWidth is false; otherwise the height comes
        /// from the width and ScaleDivisor.
        /// </summary>
        public double HeightScaleFactor;    // height of the element as a fraction of the height of its container
        public bool IsLocked;               // boolean indicating if drawing object is locked
        public bool IsVisible;              // boolean indicating if drawing object is visible

        /// <summary>
        /// Defaults place an opaque, visible, unlocked and unrotated element in the middle of its
        /// container at half its size each way; in a 1000 by 800 container that is 500 by 400
        /// pixels centered at (500, 400).
        /// </summary>
        public DrawingObject()
        {
            Opacity = 1d;
            CenterX = 0.5d;
            CenterY = 0.5d;
            RotationStep = 0;
            WidthScaleFactor = 0.5d;
            HeightScaleFactor = 0.5d;
            IsLocked = false;
            IsVisible = true;
        }

        /// <summary>
        /// Copies only the eight base fields listed here onto target, which must not be null;
        /// overrides can copy their own state as well, and they need to call this to keep placement
        /// and visibility.
        /// </summary>
        public virtual void CopyStateTo(DrawingObject target)
        {
            target.Opacity = Opacity;
            target.CenterX = CenterX;
            target.CenterY = CenterY;
            target.RotationStep = RotationStep;
            target.WidthScaleFactor = WidthScaleFactor;
            target.HeightScaleFactor = HeightScaleFactor;
            target.IsLocked = IsLocked;
            target.IsVisible = IsVisible;
        }

        public abstract HitRegion HitTestHandle(Vector2D point, double width, double height, Viewport viewport, QualityLevel quality);
        public abstract DrawingObject Clone();
        public abstract string GetName();
        /// <summary>
        /// Converted through CodeFormatter.StepToAngle, unlike CreateTransform, which uses the raw
        /// RotationStep as the angle.
        /// </summary>
        public double RotationAngle
        {
            get { return CodeFormatter.StepToAngle(RotationStep); }
        }
        public abstract void Render(System.Windows.Media.ContainerVisual container, double width, double height, Viewport viewport, bool isPrinting, bool isOverlay, QualityLevel quality, double progressStart, double progressRange, System.ComponentModel.BackgroundWorker worker, DesignProject project);

        /// <summary>
        /// The base answers false; subclasses override it to report that they act as containers.
        /// </summary>
        public virtual bool IsContainer
        {
            get { return false; }
        }

        public static double DefaultTolerance()
        {
            return 0.05d;
        }

        public static double DefaultScale()
        {
            return 1.0d;
        }

        /// <summary>
        /// Rotation counts as zero only when CodeFormatter.NormalizeRotation returns exactly 0;
        /// Overlaps and the snapping in DragHandle are limited to elements for which this holds.
        /// </summary>
        public bool IsUnrotated()
        {
            if (CodeFormatter.NormalizeRotation(RotationStep) == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// When an override returns true, ComputeHeight ignores HeightScaleFactor and derives the
        /// height from the width, keeping a fixed width to height ratio.
        /// </summary>
        public virtual bool IsScaledByWidth
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The width to height ratio used when IsScaledByWidth is true; with the base value of 1
        /// such an element would be square.
        /// </summary>
        public virtual double ScaleDivisor
        {
            get
            {
                return 1.0d;
            }
        }
        /// <summary>
        /// The base getter writes an error message to the log and returns BlendMode.Normal;
        /// WriteState stores this value under "dobt", and Create gives null for Normal, so every
        /// concrete subclass needs its own override for its type code to round-trip.
        /// </summary>
        public virtual BlendMode Kind
        {
            get
            {
                CodeFormatter.Log("Major error, drawingObjectType should not be called in DrawingObject");
                return BlendMode.Normal;
            }
        }
        /// <summary>
        /// Maps a BlendMode to a new default instance of the matching subclass: Multiply, Darken,
        /// Overlay, Lighten and Screen each select one type. Every other value, including Normal,
        /// yields null, so callers must check the result before using it.
        /// </summary>
        public static DrawingObject Create(BlendMode kind)
        {
            if (kind == BlendMode.Multiply)
            {
                return new PlainPicture();
            }
            else if (kind == BlendMode.Darken)
            {
                return new PlainFrame();
            }
            else if (kind == BlendMode.Overlay)
            {
                return new GridLayout();
            }
            else if (kind == BlendMode.Lighten)
            {
                return new ChartSeries();
            }
            else if (kind == BlendMode.Screen)
            {
                return new TextBlockElement();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Example: CenterX 0.25 and CenterY 0.75 in a 1000 by 800 container give (250, 600) in
        /// y-up pixels, which is 200 pixels below the top once flipped.
        /// </summary>
        public Vector2D CenterInPixels(double width, double height)
        {
            // here we return the unrotated position of the center of the drawing object
            return new Vector2D((CenterX) * width, (CenterY) * height);
        }
        /// <summary>
        /// The base ignores height and viewport; overrides may use them, and ComputeHeight calls
        /// this virtual method, so an override also changes width-scaled heights.
        /// </summary>
        public virtual double ComputeWidth(double width, double height, Viewport viewport)
        {
            return width * WidthScaleFactor;
        }

        /// <summary>
        /// Example: width 1000, WidthScaleFactor 0.5 and ScaleDivisor 1.5 give 500 / 1.5 ≈ 333.3
        /// pixels when IsScaledByWidth is true; otherwise height 800 with HeightScaleFactor 0.5
        /// gives 400.
        /// </summary>
        public virtual double ComputeHeight(double width, double height, Viewport viewport)
        {
            if (IsScaledByWidth)
            {
                // for preserving aspect ratio of rasters.
                return ComputeWidth(width, height, viewport) / ScaleDivisor;
            }
            else
            {
                return height * HeightScaleFactor;
            }
        }

        /// <summary>
        /// Only the y axis is mirrored and width is not used; with height 800 the point (100, 100)
        /// becomes (100, 700).
        /// </summary>
        public static Point FlipToScreen(Vector2D point, double width, double height)
        {
            // given a point in "standard coordinates" (axes drawn with standard orientation), convert to a position in WPF coordinate system
            return new Point(point.X, height - point.Y);
        }

        /// <summary>
        /// The resulting transform maps local WPF coordinates, whose origin is the element's
        /// center, into container WPF coordinates. Example: CenterX 0.25 and CenterY 0.25 in a 1000
        /// by 800 container give a center of (250, 200) in y-up pixels and a translation to (250,
        /// 600).
        /// </summary>
        public Transform CreateTransform(double width, double height)
        {
            Point center = FlipToScreen(CenterInPixels(width, height), width, height);
            TransformGroup transformGroup = new TransformGroup();

            // rotate first, then translate to the center of the drawing object in wpf coordinates
            transformGroup.Children.Add(new RotateTransform(-(RotationStep))); // minus because the wpf coordinate system uses the opposite sign for an angle as the standard coordinate system
            // The rotation has to come before this translation so the element turns about its own
            // center; added the other way round it would swing around the container's top-left
            // corner.
            transformGroup.Children.Add(new TranslateTransform(center.X, center.Y));

            return transformGroup;
        }

        /// <summary>
        /// The rect is centered on the origin, e.g. 500 by 400 gives X = -250, Y = -200. Because it
        /// is symmetric, the same numbers hold in y-up and in y-down local space, which
        /// ContainsPoint relies on.
        /// </summary>
        public Bounds GetBounds(double width, double height, Viewport viewport)
        {
            // BoundingBox in standard coordinates (rotated but not translated)

            double objectWidth = ComputeWidth(width, height, viewport);

            double objectHeight = ComputeHeight(width, height, viewport);

            return new Bounds(-objectWidth * 0.5d, -objectHeight * 0.5d, objectWidth, objectHeight);
        }

        /// <summary>
        /// Uses an axis-aligned rectangle test in y-up container pixels; a rotated element on
        /// either side makes the answer true without testing. Example: in a 1000 wide container an
        /// element with CenterX 0.5 and width 500 spans 250 to 750, and one with CenterX 0.9 and
        /// width 100 spans 850 to 950, so the first check below returns false.
        /// </summary>
        public bool Overlaps(DrawingObject other, double width, double height, Viewport viewport)
        {
            // Check if the bounding boxes of two drawing objects intersect. Only unrotated drawing objects are tested; otherwise they are taken to intersect.

            if (IsUnrotated() && other.IsUnrotated())
            {
                Bounds localBounds = GetBounds(width, height, viewport);

                Bounds rect = new Bounds(CenterX * width + localBounds.X, CenterY * height + localBounds.Y, localBounds.Width, localBounds.Height);

                Bounds otherLocalBounds = other.GetBounds(width, height, viewport);

                Bounds otherRect = new Bounds(other.CenterX * width + otherLocalBounds.X, other.CenterY * height + otherLocalBounds.Y, otherLocalBounds.Width, otherLocalBounds.Height);

                // Each of the four checks finds a gap along one axis; the comparisons are strict,
                // so rectangles whose edges touch still count as overlapping.
                if (rect.X > otherRect.X + otherRect.Width)
                {
                    return false;
                }

                if (otherRect.X > rect.X + rect.Width)
                {
                    return false;
                }

                if (rect.Y > otherRect.Y + otherRect.Height)
                {
                    return false;
                }

                if (otherRect.Y > rect.Y + rect.Height)
                {
                    return false;
                }
            }

            // Reached when no gap was found or when either element is rotated.
            return true;
        }

        /// <summary>
        /// Returns true when the point, given in y-up container pixels, falls inside the element's
        /// rotated rectangle, edges included.
        /// </summary>
        public bool ContainsPoint(Vector2D point, double width, double height, Viewport viewport)
        {
            // here we check if a point is in the bounding box of this drawing object, after undoing its rotation and translation
            Transform transform = CreateTransform(width, height);
            // The point must be flipped into WPF coordinates first, because the inverse transform
            // undoes a WPF-space rotation and translation.
            Point localPoint = transform.Inverse.Transform(FlipToScreen(point, width, height));
            Bounds localBounds = GetBounds(width, height, viewport);
            // The local point is still y-down, but GetBounds is symmetric about the origin, so
            // comparing it with that rect needs no further flip.
            System.Windows.Rect rect = new Rect(localBounds.X, localBounds.Y, localBounds.Width, localBounds.Height);
            return rect.Contains(localPoint);
        }

        /// <summary>
        /// Empty hook that subclasses may override to react when the element is selected at a
        /// point.
        /// </summary>
        public virtual void OnSelectedAt(Vector2D point, double width, double height, Viewport viewport)
        {
        }

        /// <summary>
        /// Raises the thickness of the shared dashed pen to 2; WPF dash lengths scale with
        /// thickness, so the dashes become 16 pixels on and 12 off.
        /// </summary>
        public void DrawSelectionRect(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            Pen pen = CreateDashedPen();
            pen.Thickness = 2d;
            drawingContext.DrawRectangle(null, pen, rect);
        }

        /// <summary>
        /// Creates a new pen on each call, so callers can change its thickness without affecting
        /// other callers. The dash array means 8 units drawn and 6 skipped, measured in multiples
        /// of the pen thickness.
        /// </summary>
        public Pen CreateDashedPen()
        {
            Pen pen = new Pen(new SolidColorBrush(new NormalizedColor(0d, 0d, 0d, 1d).MediaColor), 0.5d);
            pen.DashStyle = new DashStyle();
            pen.DashStyle.Dashes = new DoubleCollection();
            pen.DashStyle.Dashes.Add(8d);
            pen.DashStyle.Dashes.Add(6d);
            return pen;
        }

        /// <summary>
        /// Uses the pen at its default thickness of 0.5, giving a finer dashed outline than
        /// DrawSelectionRect.
        /// </summary>
        public void DrawBorder(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            Pen pen = CreateDashedPen();
            drawingContext.DrawRectangle(null, pen, rect);
        }

        /// <summary>
        /// In WPF coordinates y grows downward, so the handle sits 50 pixels below the middle of
        /// the rect's bottom edge. The dashed stem is drawn first, then the white circle from
        /// CreateRotateHandleGeometry, then the 14 pixel icon centered on the same point, each
        /// painted over the one before.
        /// </summary>
        public void DrawRotateHandle(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            Point bottomCenter = new Point(rect.X + 0.5d * rect.Width, rect.Y + rect.Height);
            Point handleCenter = new Point(bottomCenter.X, bottomCenter.Y + 50d);
            Pen pen = CreateDashedPen();
            drawingContext.DrawLine(pen, bottomCenter, handleCenter);
            drawingContext.DrawGeometry(Brushes.White, new Pen(Brushes.Black, 2d), CreateRotateHandleGeometry(rect));
            drawingContext.DrawImage(RotateHolderImage, new Rect(handleCenter.X - 7d, handleCenter.Y - 7d, 14d, 14d));
        }

        /// <summary>
        /// Recomputes the same bottom-center and 50 pixel offset as DrawRotateHandle, so this 10
        /// pixel radius circle matches the circle drawn there.
        /// </summary>
        public EllipseGeometry CreateRotateHandleGeometry(System.Windows.Rect rect)
        {
            Point bottomCenter = new Point(rect.X + 0.5d * rect.Width, rect.Y + rect.Height);
            Point handleCenter = new Point(bottomCenter.X, bottomCenter.Y + 50d);
            return new EllipseGeometry(handleCenter, 10d, 10d);
        }

        public void DrawSideHandles(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            // Draws each square with a white fill and a 1.5 pixel black outline, in the order
            // GetSideHandles returns them.
            List<Geometry> handles = GetSideHandles(rect);
            foreach (Geometry handle in handles)
            {
                drawingContext.DrawGeometry(Brushes.White, new Pen(Brushes.Black, 1.5d), handle);
            }
        }

        /// <summary>
        /// Returns two 10 pixel squares, right side first and then left side, both at half the
        /// rect's height.
        /// </summary>
        public List<Geometry> GetSideHandles(System.Windows.Rect rect)
        {
            List<Geometry> handles = new List<Geometry>();
            Point rightMiddle = new Point(rect.X + rect.Width, rect.Y + 0.5d * rect.Height);
            Point leftMiddle = new Point(rect.X, rect.Y + 0.5d * rect.Height);
            handles.Add(CreateSquareHandle(rightMiddle));
            handles.Add(CreateSquareHandle(leftMiddle));
            return handles;
        }

        /// <summary>
        /// Same styling as DrawSideHandles, applied to the four edge midpoints.
        /// </summary>
        public void DrawEdgeHandles(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            List<Geometry> handles = GetEdgeHandles(rect);
            foreach (Geometry handle in handles)
            {
                drawingContext.DrawGeometry(Brushes.White, new Pen(Brushes.Black, 1.5d), handle);
            }
        }

        /// <summary>
        /// The list order is top, right, bottom, left, where top is the smaller WPF y value.
        /// </summary>
        public List<Geometry> GetEdgeHandles(System.Windows.Rect rect)
        {
            List<Geometry> handles = new List<Geometry>();
            Point topMiddle = new Point(rect.X + 0.5d * rect.Width, rect.Y);
            Point rightMiddle = new Point(rect.X + rect.Width, rect.Y + 0.5d * rect.Height);
            Point bottomMiddle = new Point(rect.X + 0.5d * rect.Width, rect.Y + rect.Height);
            Point leftMiddle = new Point(rect.X, rect.Y + 0.5d * rect.Height);
            handles.Add(CreateSquareHandle(topMiddle));
            handles.Add(CreateSquareHandle(rightMiddle));
            handles.Add(CreateSquareHandle(bottomMiddle));
            handles.Add(CreateSquareHandle(leftMiddle));
            return handles;
        }

        /// <summary>
        /// The square is 10 by 10 pixels, centered by shifting its corner 5 pixels left and up.
        /// </summary>
        public Geometry CreateSquareHandle(Point point)
        {
            return new RectangleGeometry(new Rect(point.X - 5d, point.Y - 5d, 10d, 10d));
        }

        /// <summary>
        /// The order is top-left, top-right, bottom-right, bottom-left in WPF coordinates,
        /// clockwise on screen.
        /// </summary>
        public List<EllipseGeometry> GetCornerHandles(System.Windows.Rect rect)
        {
            List<EllipseGeometry> handles = new List<EllipseGeometry>();
            Point topLeft = new Point(rect.X, rect.Y);
            Point topRight = new Point(rect.X + rect.Width, rect.Y);
            Point bottomRight = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            Point bottomLeft = new Point(rect.X, rect.Y + rect.Height);
            handles.Add(CreateCircleHandle(topLeft));
            handles.Add(CreateCircleHandle(topRight));
            handles.Add(CreateCircleHandle(bottomRight));
            handles.Add(CreateCircleHandle(bottomLeft));
            return handles;
        }

        /// <summary>
        /// A radius of 6 gives a circle 12 pixels across, centered on the corner.
        /// </summary>
        public EllipseGeometry CreateCircleHandle(Point point)
        {
            return new EllipseGeometry(point, 6d, 6d);
        }

        /// <summary>
        /// Corner circles get a thicker 2 pixel outline than the 1.5 pixel side, edge and arrow
        /// handles.
        /// </summary>
        public void DrawCornerHandles(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            List<EllipseGeometry> handles = GetCornerHandles(rect);
            foreach (EllipseGeometry handle in handles)
            {
                drawingContext.DrawGeometry(Brushes.White, new Pen(Brushes.Black, 2d), handle);
            }
        }

        /// <summary>
        /// Builds one closed L-shaped outline per corner, in the order top-left, top-right,
        /// bottom-right, bottom-left. Each shape hugs the corner from outside, 5 pixels thick with
        /// arms 15 pixels long, 10 of them along the rect's edges.
        /// </summary>
        public List<PathGeometry> GetArrowHandles(System.Windows.Rect rect)
        {
            List<PathGeometry> handles = new List<PathGeometry>();

            Point topLeft = new Point(rect.X, rect.Y);
            PathFigure topLeftFigure = new PathFigure();
            topLeftFigure.StartPoint = topLeft;
            PathSegmentCollection topLeftSegments = new PathSegmentCollection();
            // Traced from corner (x, y): along the top edge to x + 10, up 5, back left past the
            // corner to x - 5, down to y + 10, right to the edge and up to the start, which closes
            // the L.
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X + 10d, topLeft.Y) });
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X + 10d, topLeft.Y - 5d) });
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X - 5d, topLeft.Y - 5d) });
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X - 5d, topLeft.Y + 10d) });
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X, topLeft.Y + 10d) });
            topLeftSegments.Add(new LineSegment { Point = new Point(topLeft.X, topLeft.Y) });
            topLeftFigure.Segments = topLeftSegments;
            PathFigureCollection topLeftFigures = new PathFigureCollection();
            topLeftFigures.Add(topLeftFigure);
            PathGeometry topLeftGeometry = new PathGeometry();
            topLeftGeometry.Figures = topLeftFigures;
            handles.Add(topLeftGeometry);

            Point topRight = new Point(rect.X + rect.Width, rect.Y);
            PathFigure topRightFigure = new PathFigure();
            topRightFigure.StartPoint = topRight;
            PathSegmentCollection topRightSegments = new PathSegmentCollection();
            // This corner mirrors the top-left one: it starts down the right edge by 10 and then
            // wraps outward by 5 above and to the right.
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X, topRight.Y + 10d) });
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X + 5d, topRight.Y + 10d) });
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X + 5d, topRight.Y - 5d) });
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X - 10d, topRight.Y - 5d) });
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X - 10d, topRight.Y) });
            topRightSegments.Add(new LineSegment { Point = new Point(topRight.X, topRight.Y) });
            topRightFigure.Segments = topRightSegments;
            PathFigureCollection topRightFigures = new PathFigureCollection();
            topRightFigures.Add(topRightFigure);
            PathGeometry topRightGeometry = new PathGeometry();
            topRightGeometry.Figures = topRightFigures;
            handles.Add(topRightGeometry);

            Point bottomRight = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            PathFigure bottomRightFigure = new PathFigure();
            bottomRightFigure.StartPoint = bottomRight;
            PathSegmentCollection bottomRightSegments = new PathSegmentCollection();
            // The bottom-right L runs left 10 along the bottom edge, then extends 5 pixels below
            // and to the right of the corner.
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X - 10d, bottomRight.Y) });
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X - 10d, bottomRight.Y + 5d) });
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X + 5d, bottomRight.Y + 5d) });
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X + 5d, bottomRight.Y - 10d) });
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X, bottomRight.Y - 10d) });
            bottomRightSegments.Add(new LineSegment { Point = new Point(bottomRight.X, bottomRight.Y) });
            bottomRightFigure.Segments = bottomRightSegments;
            PathFigureCollection bottomRightFigures = new PathFigureCollection();
            bottomRightFigures.Add(bottomRightFigure);
            PathGeometry bottomRightGeometry = new PathGeometry();
            bottomRightGeometry.Figures = bottomRightFigures;
            handles.Add(bottomRightGeometry);

            Point bottomLeft = new Point(rect.X, rect.Y + rect.Height);
            PathFigure bottomLeftFigure = new PathFigure();
            bottomLeftFigure.StartPoint = bottomLeft;
            PathSegmentCollection bottomLeftSegments = new PathSegmentCollection();
            // The bottom-left L runs up 10 along the left edge, then extends 5 pixels left of and
            // below the corner.
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X, bottomLeft.Y - 10d) });
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X - 5d, bottomLeft.Y - 10d) });
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X - 5d, bottomLeft.Y + 5d) });
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X + 10d, bottomLeft.Y + 5d) });
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X + 10d, bottomLeft.Y) });
            bottomLeftSegments.Add(new LineSegment { Point = new Point(bottomLeft.X, bottomLeft.Y) });
            bottomLeftFigure.Segments = bottomLeftSegments;
            PathFigureCollection bottomLeftFigures = new PathFigureCollection();
            bottomLeftFigures.Add(bottomLeftFigure);
            PathGeometry bottomLeftGeometry = new PathGeometry();
            bottomLeftGeometry.Figures = bottomLeftFigures;
            handles.Add(bottomLeftGeometry);

            return handles;
        }

        /// <summary>
        /// Paints each L shape from GetArrowHandles with a white fill and a 1.5 pixel black
        /// outline.
        /// </summary>
        public void DrawArrowHandles(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect)
        {
            List<PathGeometry> handles = GetArrowHandles(rect);
            foreach (PathGeometry handle in handles)
            {
                drawingContext.DrawGeometry(Brushes.White, new Pen(Brushes.Black, 1.5d), handle);
            }
        }

        /// <summary>
        /// Mirrors a y-up rect about y = 0 into y-down space, so the new top is -(Y + Height).
        /// Example: Y = 10 and Height 30 give a WPF top of -40.
        /// </summary>
        public static Rect GetFlippedRect(Bounds bounds)
        {
            return new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Works out where the whole picture must lie, in frame coordinates, so that the part
        /// described by settings (offsets and scales as fractions of the picture's size) fills
        /// frame. A picture with no image gets all-zero bounds.
        /// </summary>
        public static Bounds ComputeResizedBounds(Bounds frame, PictureSettings settings)
        {
            if (!settings.HasNoImage)
            {
                double imageWidth = settings.ImageSize.Width;
                double imageHeight = settings.ImageSize.Height;

                // The visible part starts at the offset fractions times the picture size and spans
                // the scale fractions of it; e.g. a 1000 by 500 picture with OffsetX 0.25 and
                // ScaleX 0.5 shows x from 250 to 750, centered at 500.
                Vector2D offset = new Vector2D(settings.OffsetX * imageWidth, settings.OffsetY * imageHeight);
                double visibleWidth = imageWidth * settings.ScaleX;
                double visibleHeight = imageHeight * settings.ScaleY;
                Vector2D visibleCenter = new Vector2D(offset.X + 0.5d * visibleWidth, offset.Y + 0.5d * visibleHeight);
                // Zero when the visible part and the frame have the same width to height ratio;
                // the tolerance of 0.0001 absorbs rounding.
                double aspectDifference = visibleWidth / visibleHeight * frame.Height - frame.Width;

                if (!(Math.Abs(aspectDifference) < 0.0001d))
                {
                    // the frame no longer has the aspect ratio of the visible part, so a new visible part is fitted to the frame
                    double cropWidth;
                    double cropHeight;
                    // The crop takes the frame's ratio and keeps the larger of the visible part's
                    // dimensions, so it grows rather than shrinks. Example: visible 500 by 500 and
                    // frame 200 by 100 (ratio 1 against 2) keep height 500 and widen to 1000.
                    if (visibleWidth / visibleHeight > frame.Width / frame.Height)
                    {
                        cropWidth = visibleWidth;
                        cropHeight = cropWidth * (frame.Height / frame.Width);
                    }
                    else
                    {
                        cropHeight = visibleHeight;
                        cropWidth = cropHeight * (frame.Width / frame.Height);
                    }
                    // The crop cannot be larger than the picture; clamping one side recomputes the
                    // other from the frame's ratio, so the crop keeps that ratio.
                    if (cropWidth > imageWidth)
                    {
                        cropWidth = imageWidth;
                        cropHeight = cropWidth * (frame.Height / frame.Width);
                    }
                    if (cropHeight > imageHeight)
                    {
                        cropHeight = imageHeight;
                        cropWidth = cropHeight * (frame.Width / frame.Height);
                    }

                    // The fast path applies only when the crop, centered on the old visible
                    // center, stays within all four picture edges.
                    if (!(visibleCenter.X + 0.5d * cropWidth > imageWidth) && !(visibleCenter.X - 0.5d * cropWidth < 0d) && !(visibleCenter.Y + 0.5d * cropHeight > imageHeight) && visibleCenter.Y - 0.5d * cropHeight >= 0d)
                    {
                        // Scales the picture so the crop width equals the frame width, then shifts
                        // it so the crop center lands on the frame center.
                        double fittedWidth = frame.Width * (imageWidth / cropWidth);
                        double fittedHeight = imageHeight / imageWidth * fittedWidth;
                        double fittedCenterX = visibleCenter.X / imageWidth * fittedWidth;
                        double fittedCenterY = visibleCenter.Y / imageHeight * fittedHeight;
                        return new Bounds(frame.X - (fittedCenterX - frame.Width * 0.5d), frame.Y - (fittedCenterY - frame.Height * 0.5d), fittedWidth, fittedHeight);
                    }

                    // keep the visible part inside the image
                    double clampedCenterX;
                    double clampedCenterY;
                    // Otherwise the crop center is pushed back inside the picture on each axis
                    // separately. Example: a 1000 by 500 picture with a 1000 by 500 crop centered
                    // at (250, 250) sticks out on the left, so its x center moves to 500; against
                    // a 200 by 100 frame this yields bounds of exactly the frame, filling it with
                    // the whole picture.
                    if (visibleCenter.X + 0.5d * cropWidth > imageWidth)
                    {
                        clampedCenterX = imageWidth - 0.5d * cropWidth;
                    }
                    else if (visibleCenter.X - 0.5d * cropWidth < 0d)
                    {
                        clampedCenterX = 0.5d * cropWidth;
                    }
                    else
                    {
                        clampedCenterX = visibleCenter.X;
                    }
                    if (visibleCenter.Y + 0.5d * cropHeight > imageHeight)
                    {
                        clampedCenterY = imageHeight - 0.5d * cropHeight;
                    }
                    else if (visibleCenter.Y - 0.5d * cropHeight < 0d)
                    {
                        clampedCenterY = 0.5d * cropHeight;
                    }
                    else
                    {
                        clampedCenterY = visibleCenter.Y;
                    }
                    // Same scaling and centering as the fast path, but with the clamped center.
                    double clampedWidth = frame.Width * (imageWidth / cropWidth);
                    double clampedHeight = imageHeight / imageWidth * clampedWidth;
                    double scaledCenterX = clampedCenterX / imageWidth * clampedWidth;
                    double scaledCenterY = clampedCenterY / imageHeight * clampedHeight;
                    return new Bounds(frame.X - (scaledCenterX - frame.Width * 0.5d), frame.Y - (scaledCenterY - frame.Height * 0.5d), clampedWidth, clampedHeight);
                }

                // With the ratio unchanged, the picture is scaled by 1 / ScaleX. Example: frame
                // 200 wide and ScaleX 0.5 give a 400 pixel picture, and OffsetX 0.25 moves its
                // left edge 100 pixels left of the frame.
                double resizedWidth = frame.Width / settings.ScaleX;
                double resizedHeight = imageHeight / imageWidth * resizedWidth;
                return new Bounds(frame.X - resizedWidth * settings.OffsetX, frame.Y - resizedHeight * settings.OffsetY, resizedWidth, resizedHeight);
            }
            return new Bounds(0d, 0d, 0d, 0d);
        }

        public virtual void DragCrop(Vector2D startPoint, Vector2D previousPoint, Vector2D currentPoint, double width, double height, Viewport viewport, System.Windows.Input.MouseEventArgs mouseArgs, DrawingObject target, HitRegion handle)
        {
        }
        /// <summary>
        /// Edits a picture inside its frame according to the dragged handle: four handles scale the
        /// picture from one corner, four crop the frame's edges, and HitRegion.None pans the
        /// picture. The results go into newSettings, which hold the frame's visible part as
        /// fractions of the resized picture; the crop branch also moves and resizes this element.
        /// Any other handle changes nothing.
        /// </summary>
        public virtual void ResizeByHandle(Vector2D startPoint, Vector2D previousPoint, Vector2D currentPoint, double width, double height, Viewport viewport, System.Windows.Input.MouseEventArgs mouseArgs, DrawingObject target, HitRegion handle, Bounds frameBounds, Bounds imageBounds, PictureSettings originalSettings, PictureSettings newSettings)
        {
            // Scaling branch: the picture keeps the width to height ratio of
            // originalSettings.ImageSize and is never allowed to leave any part of the frame
            // uncovered.
            if (handle == HitRegion.ResizeTopRight || handle == HitRegion.ResizeTop || handle == HitRegion.ResizeBottomRight || handle == HitRegion.ResizeRight)
            {
                // the picture is scaled from a corner, keeping its aspect ratio and covering the frame
                CodeFormatter.Log("TLCornerHandle");
                Bounds resized = new Bounds(0d, 0d, 0d, 0d);
                double imageWidth = originalSettings.ImageSize.Width;
                double imageHeight = originalSettings.ImageSize.Height;

                if (handle == HitRegion.ResizeTopRight)
                {
                    CodeFormatter.Log("TLTopRightHandle");
                    // The image corner opposite the dragged one stays fixed as the anchor, and
                    // minimum is the smallest rect with the picture's ratio that reaches from the
                    // anchor to the far frame corner. Example: a 400 by 200 picture anchored at
                    // (0, 0) with the frame corner at (100, 100) needs a minimum of 200 by 100.
                    Vector2D anchor = new Vector2D(imageBounds.X, imageBounds.Y);
                    Vector2D frameCorner = new Vector2D(frameBounds.X + frameBounds.Width, frameBounds.Y + frameBounds.Height);
                    Bounds required = new Bounds(anchor.X, anchor.Y, frameCorner.X - anchor.X, frameCorner.Y - anchor.Y);
                    Bounds minimum;
                    if (required.Width / required.Height < imageWidth / imageHeight)
                    {
                        minimum = new Bounds(anchor.X, anchor.Y, required.Height * (imageWidth / imageHeight), required.Height);
                    }
                    else
                    {
                        minimum = new Bounds(anchor.X, anchor.Y, required.Width, required.Width * (imageHeight / imageWidth));
                    }
                    // The drag is only followed once the pointer is beyond the minimum's far
                    // corner on both axes; in the example, (150, 120) falls back to the minimum,
                    // while (300, 120) is accepted.
                    if (!(currentPoint.X < minimum.X + minimum.Width) && currentPoint.Y >= minimum.Y + minimum.Height)
                    {
                        Bounds dragged = new Bounds(anchor.X, anchor.Y, currentPoint.X - anchor.X, currentPoint.Y - anchor.Y);
                        // The dragged rect is reduced to the largest rect with the picture's ratio
                        // that fits inside it, so (300, 120) with ratio 2 gives 240 by 120. Since
                        // the minimum fits inside the dragged rect too, the result never drops
                        // below it.
                        if (dragged.Width / dragged.Height < imageWidth / imageHeight)
                        {
                            resized = new Bounds(anchor.X, anchor.Y, dragged.Width, dragged.Width * (imageHeight / imageWidth));
                        }
                        else
                        {
                            resized = new Bounds(anchor.X, anchor.Y, dragged.Height * (imageWidth / imageHeight), dragged.Height);
                        }
                    }
                    else
                    {
                        resized = minimum;
                    }
                }
                else if (handle == HitRegion.ResizeTop)
                {
                    CodeFormatter.Log("TLTopLeftHandle");
                    // Mirror of the case above: the anchor is the image's right end at its lower
                    // y, and the picture grows toward smaller x and larger y.
                    Vector2D anchor = new Vector2D(imageBounds.X + imageBounds.Width, imageBounds.Y);
                    Vector2D frameCorner = new Vector2D(frameBounds.X, frameBounds.Y + frameBounds.Height);
                    Bounds required = new Bounds(frameCorner.X, anchor.Y, anchor.X - frameCorner.X, frameCorner.Y - anchor.Y);
                    Bounds minimum;
                    if (required.Width / required.Height < imageWidth / imageHeight)
                    {
                        double minimumWidth = required.Height * (imageWidth / imageHeight);
                        minimum = new Bounds(anchor.X - minimumWidth, anchor.Y, minimumWidth, required.Height);
                    }
                    else
                    {
                        minimum = new Bounds(required.X, required.Y, required.Width, required.Width * (imageHeight / imageWidth));
                    }
                    // Accepted only when the pointer lies at or left of the minimum's left edge
                    // and at or above its far y; minimum widths are measured back from the
                    // anchor's x.
                    if (!(currentPoint.X > minimum.X) && currentPoint.Y >= minimum.Y + minimum.Height)
                    {
                        Bounds dragged = new Bounds(currentPoint.X, anchor.Y, anchor.X - currentPoint.X, currentPoint.Y - anchor.Y);
                        if (dragged.Width / dragged.Height < imageWidth / imageHeight)
                        {
                            resized = new Bounds(dragged.X, dragged.Y, dragged.Width, dragged.Width * (imageHeight / imageWidth));
                        }
                        else
                        {
                            double draggedWidth = dragged.Height * (imageWidth / imageHeight);
                            resized = new Bounds(anchor.X - draggedWidth, dragged.Y, draggedWidth, dragged.Height);
                        }
                    }
                    else
                    {
                        resized = minimum;
                    }
                }
                else if (handle == HitRegion.ResizeBottomRight)
                {
                    CodeFormatter.Log("TLBottomLeftHandle");
                    // Here the anchor is the image's corner with the larger x and y, so the
                    // picture grows toward smaller values on both axes and each new rect is placed
                    // back from the anchor.
                    Vector2D anchor = new Vector2D(imageBounds.X + imageBounds.Width, imageBounds.Y + imageBounds.Height);
                    Vector2D frameCorner = new Vector2D(frameBounds.X, frameBounds.Y);
                    Bounds required = new Bounds(frameCorner.X, frameCorner.Y, anchor.X - frameCorner.X, anchor.Y - frameCorner.Y);
                    Bounds minimum;
                    if (required.Width / required.Height < imageWidth / imageHeight)
                    {
                        double minimumWidth = required.Height * (imageWidth / imageHeight);
                        minimum = new Bounds(anchor.X - minimumWidth, frameCorner.Y, minimumWidth, required.Height);
                    }
                    else
                    {
                        double minimumHeight = required.Width * (imageHeight / imageWidth);
                        minimum = new Bounds(required.X, anchor.Y - minimumHeight, required.Width, minimumHeight);
                    }
                    if (!(currentPoint.X > minimum.X) && currentPoint.Y <= minimum.Y)
                    {
                        Bounds dragged = new Bounds(currentPoint.X, currentPoint.Y, anchor.X - currentPoint.X, anchor.Y - currentPoint.Y);
                        if (dragged.Width / dragged.Height < imageWidth / imageHeight)
                        {
                            double draggedHeight = dragged.Width * (imageHeight / imageWidth);
                            resized = new Bounds(dragged.X, anchor.Y - draggedHeight, dragged.Width, draggedHeight);
                        }
                        else
                        {
                            double draggedWidth = dragged.Height * (imageWidth / imageHeight);
                            resized = new Bounds(anchor.X - draggedWidth, dragged.Y, draggedWidth, dragged.Height);
                        }
                    }
                    else
                    {
                        resized = minimum;
                    }
                }
                else if (handle == HitRegion.ResizeRight)
                {
                    CodeFormatter.Log("TLBottomRightHandle");
                    // The anchor has the image's smaller x and larger y, so the picture grows
                    // toward larger x and smaller y.
                    Vector2D anchor = new Vector2D(imageBounds.X, imageBounds.Y + imageBounds.Height);
                    Vector2D frameCorner = new Vector2D(frameBounds.X + frameBounds.Width, frameBounds.Y);
                    Bounds required = new Bounds(anchor.X, frameCorner.Y, frameCorner.X - anchor.X, anchor.Y - frameCorner.Y);
                    Bounds minimum;
                    if (required.Width / required.Height < imageWidth / imageHeight)
                    {
                        double minimumWidth = required.Height * (imageWidth / imageHeight);
                        minimum = new Bounds(anchor.X, required.Y, minimumWidth, required.Height);
                    }
                    else
                    {
                        double minimumHeight = required.Width * (imageHeight / imageWidth);
                        minimum = new Bounds(anchor.X, anchor.Y - minimumHeight, required.Width, minimumHeight);
                    }
                    // The pointer must lie at or right of the minimum's right edge and at or below
                    // its lower y before the drag is followed.
                    if (!(currentPoint.X < minimum.X + minimum.Width) && currentPoint.Y <= minimum.Y)
                    {
                        Bounds dragged = new Bounds(anchor.X, currentPoint.Y, currentPoint.X - anchor.X, anchor.Y - currentPoint.Y);
                        if (dragged.Width / dragged.Height < imageWidth / imageHeight)
                        {
                            double draggedHeight = dragged.Width * (imageHeight / imageWidth);
                            resized = new Bounds(dragged.X, anchor.Y - draggedHeight, dragged.Width, draggedHeight);
                        }
                        else
                        {
                            double draggedWidth = dragged.Height * (imageWidth / imageHeight);
                            resized = new Bounds(dragged.X, dragged.Y, draggedWidth, dragged.Height);
                        }
                    }
                    else
                    {
                        resized = minimum;
                    }
                }

                // adjust the scale factors based on the final bounds of the picture after the scaling
                newSettings.ScaleX = frameBounds.Width / resized.Width;
                // These four assignments invert ComputeResizedBounds' unchanged-ratio branch; e.g.
                // a frame 100 wide at x = 0 and a resized picture 240 wide at x = 0 give ScaleX ≈
                // 0.417 and OffsetX 0.
                newSettings.ScaleY = frameBounds.Height / resized.Height;
                newSettings.OffsetX = (frameBounds.X - resized.X) / resized.Width;
                newSettings.OffsetY = (frameBounds.Y - resized.Y) / resized.Height;
            }
            else if (handle == HitRegion.Move || handle == HitRegion.Rotate || handle == HitRegion.Pivot || handle == HitRegion.Skip)
            {
                // the frame is cropped, staying inside the picture
                CodeFormatter.Log("TLCropHandle");
                // Crop branch: one frame corner follows the pointer, clamped so it stays inside
                // the picture, while the opposite frame corner stays fixed.
                Bounds cropped = new Bounds(0d, 0d, 0d, 0d);
                // Moving an edge is stopped 20 units short of the opposite frame edge, unless that
                // point is already outside the picture, in which case the picture's edge wins.
                double minimumSize = 20d;

                // For Move the right and top edges follow the pointer, with the frame's left and
                // bottom edges fixed.
                if (handle == HitRegion.Move)
                {
                    CodeFormatter.Log("TLCropTopRightHandle");
                    double right;
                    // Example: frame from x = 0, picture to x = 300: a pointer at 350 gives right
                    // = 300, at 10 gives 20, and at 150 gives 150.
                    if (currentPoint.X > imageBounds.X + imageBounds.Width)
                    {
                        right = imageBounds.X + imageBounds.Width;
                    }
                    else if (currentPoint.X <= frameBounds.X + minimumSize)
                    {
                        if (frameBounds.X + minimumSize > imageBounds.X + imageBounds.Width)
                        {
                            right = imageBounds.X + imageBounds.Width;
                        }
                        else
                        {
                            right = frameBounds.X + minimumSize;
                        }
                    }
                    else
                    {
                        right = currentPoint.X;
                    }
                    double top;
                    if (currentPoint.Y > imageBounds.Y + imageBounds.Height)
                    {
                        top = imageBounds.Y + imageBounds.Height;
                    }
                    else if (currentPoint.Y <= frameBounds.Y + minimumSize)
                    {
                        if (frameBounds.Y + minimumSize > imageBounds.Y + imageBounds.Height)
                        {
                            top = imageBounds.Y + imageBounds.Height;
                        }
                        else
                        {
                            top = frameBounds.Y + minimumSize;
                        }
                    }
                    else
                    {
                        top = currentPoint.Y;
                    }
                    cropped = new Bounds(frameBounds.X, frameBounds.Y, right - frameBounds.X, top - frameBounds.Y);
                }
                else if (handle == HitRegion.Pivot)
                {
                    // For Pivot the left and bottom edges follow the pointer, kept at least 20
                    // inside the fixed right and top edges and not below the picture's lower
                    // bounds.
                    CodeFormatter.Log("TLCropBottomLeftHandle");
                    double left;
                    if (currentPoint.X < imageBounds.X)
                    {
                        left = imageBounds.X;
                    }
                    else if (currentPoint.X >= frameBounds.X + frameBounds.Width - minimumSize)
                    {
                        if (frameBounds.X + frameBounds.Width - minimumSize < imageBounds.X)
                        {
                            left = imageBounds.X;
                        }
                        else
                        {
                            left = frameBounds.X + frameBounds.Width - minimumSize;
                        }
                    }
                    else
                    {
                        left = currentPoint.X;
                    }
                    double bottom;
                    if (currentPoint.Y < imageBounds.Y)
                    {
                        bottom = imageBounds.Y;
                    }
                    else if (currentPoint.Y >= frameBounds.Y + frameBounds.Height - minimumSize)
                    {
                        if (frameBounds.Y + frameBounds.Height - minimumSize < imageBounds.Y)
                        {
                            bottom = imageBounds.Y;
                        }
                        else
                        {
                            bottom = frameBounds.Y + frameBounds.Height - minimumSize;
                        }
                    }
                    else
                    {
                        bottom = currentPoint.Y;
                    }
                    cropped = new Bounds(left, bottom, frameBounds.X + frameBounds.Width - left, frameBounds.Y + frameBounds.Height - bottom);
                }
                else if (handle == HitRegion.Rotate)
                {
                    // For Rotate the left and top edges follow the pointer, with the right and
                    // bottom edges fixed.
                    CodeFormatter.Log("TLCropTopLeftHandle");
                    double left;
                    if (currentPoint.X < imageBounds.X)
                    {
                        left = imageBounds.X;
                    }
                    else if (currentPoint.X >= frameBounds.X + frameBounds.Width - minimumSize)
                    {
                        if (frameBounds.X + frameBounds.Width - minimumSize < imageBounds.X)
                        {
                            left = imageBounds.X;
                        }
                        else
                        {
                            left = frameBounds.X + frameBounds.Width - minimumSize;
                        }
                    }
                    else
                    {
                        left = currentPoint.X;
                    }
                    double top;
                    if (currentPoint.Y > imageBounds.Y + imageBounds.Height)
                    {
                        top = imageBounds.Y + imageBounds.Height;
                    }
                    else if (currentPoint.Y <= frameBounds.Y + minimumSize)
                    {
                        if (frameBounds.Y + minimumSize > imageBounds.Y + imageBounds.Height)
                        {
                            top = imageBounds.Y + imageBounds.Height;
                        }
                        else
                        {
                            top = frameBounds.Y + minimumSize;
                        }
                    }
                    else
                    {
                        top = currentPoint.Y;
                    }
                    cropped = new Bounds(left, frameBounds.Y, frameBounds.X + frameBounds.Width - left, top - frameBounds.Y);
                }
                else if (handle == HitRegion.Skip)
                {
                    // For Skip the right and bottom edges follow the pointer, with the left and
                    // top edges fixed.
                    CodeFormatter.Log("TLCropBottomRightHandle");
                    double right;
                    if (currentPoint.X > imageBounds.X + imageBounds.Width)
                    {
                        right = imageBounds.X + imageBounds.Width;
                    }
                    else if (currentPoint.X <= frameBounds.X + minimumSize)
                    {
                        if (frameBounds.X + minimumSize > imageBounds.X + imageBounds.Width)
                        {
                            right = imageBounds.X + imageBounds.Width;
                        }
                        else
                        {
                            right = frameBounds.X + minimumSize;
                        }
                    }
                    else
                    {
                        right = currentPoint.X;
                    }
                    double bottom;
                    if (currentPoint.Y < imageBounds.Y)
                    {
                        bottom = imageBounds.Y;
                    }
                    else if (currentPoint.Y >= frameBounds.Y + frameBounds.Height - minimumSize)
                    {
                        if (frameBounds.Y + frameBounds.Height - minimumSize < imageBounds.Y)
                        {
                            bottom = imageBounds.Y;
                        }
                        else
                        {
                            bottom = frameBounds.Y + frameBounds.Height - minimumSize;
                        }
                    }
                    else
                    {
                        bottom = currentPoint.Y;
                    }
                    cropped = new Bounds(frameBounds.X, bottom, right - frameBounds.X, frameBounds.Y + frameBounds.Height - bottom);
                }

                // move the center of the element to the center of the cropped frame
                Vector2D croppedCenter = new Vector2D(cropped.X + cropped.Width / 2d, cropped.Y + cropped.Height / 2d);
                // The cropped center is in the element's local y-up frame; negating y turns it
                // into local WPF coordinates, the target's transform moves it into container WPF
                // coordinates, and height - y brings it back to y-up.
                Transform transform = target.CreateTransform(width, height);
                Point screenCenter = transform.Transform(new Point(croppedCenter.X, -croppedCenter.Y));
                Vector2D newCenter = new Vector2D(screenCenter.X, height - screenCenter.Y);
                // These writes go to this instance, even though the position comes from target's
                // transform, so the two must describe the same placement for the center to land
                // correctly.
                CenterX = newCenter.X / width;
                CenterY = newCenter.Y / height;
                WidthScaleFactor = cropped.Width / width;
                HeightScaleFactor = cropped.Height / height;

                // The settings record the cropped frame as fractions of the unchanged picture
                // bounds; e.g. cropping a 300 wide picture to 150, starting 30 in from its left
                // edge, gives ScaleX 0.5 and OffsetX 0.1.
                newSettings.ScaleX = cropped.Width / imageBounds.Width;
                newSettings.ScaleY = cropped.Height / imageBounds.Height;
                newSettings.OffsetX = (cropped.X - imageBounds.X) / imageBounds.Width;
                newSettings.OffsetY = (cropped.Y - imageBounds.Y) / imageBounds.Height;
            }
            else if (handle == HitRegion.None)
            {
                // the picture is moved inside the frame, always covering it
                CodeFormatter.Log("TLNoHandle");
                // The offset is taken from the drag start rather than the previous point, so
                // imageBounds must be the picture's bounds at the start of the drag.
                double deltaX = currentPoint.X - startPoint.X;
                double deltaY = currentPoint.Y - startPoint.Y;
                double movedX;
                // Each axis is clamped so the picture still covers the frame. Example: frame from
                // x = 0 to 100, picture from -50 to 150: a delta of +80 would move the left edge
                // to 30, so it snaps to 0; a delta of -80 would move the right edge to 70, so it
                // snaps to -50.
                if (deltaX + imageBounds.X > frameBounds.X)
                {
                    movedX = frameBounds.X;
                }
                else if (deltaX + imageBounds.X + imageBounds.Width < frameBounds.X + frameBounds.Width)
                {
                    movedX = frameBounds.X + frameBounds.Width - imageBounds.Width;
                }
                else
                {
                    movedX = deltaX + imageBounds.X;
                }
                double movedY;
                if (deltaY + imageBounds.Y > frameBounds.Y)
                {
                    movedY = frameBounds.Y;
                }
                else if (deltaY + imageBounds.Y + imageBounds.Height < frameBounds.Y + frameBounds.Height)
                {
                    movedY = frameBounds.Y + frameBounds.Height - imageBounds.Height;
                }
                else
                {
                    movedY = deltaY + imageBounds.Y;
                }
                Bounds moved = new Bounds(movedX, movedY, imageBounds.Width, imageBounds.Height);
                // The picture size is unchanged, so only the offsets change when panning; the
                // scales are recomputed with the same formula as the scaling branch.
                newSettings.ScaleX = frameBounds.Width / moved.Width;
                newSettings.ScaleY = frameBounds.Height / moved.Height;
                newSettings.OffsetX = (frameBounds.X - moved.X) / moved.Width;
                newSettings.OffsetY = (frameBounds.Y - moved.Y) / moved.Height;
            }
        }

        /// <summary>
        /// Resizes the element by dragging one edge and returns whether the final size snapped to a
        /// container edge or to the same edge of another element. The three pointer positions come
        /// in as y-up container pixels and are mapped into target's local y-up frame, where one
        /// side of the centered bounds moves by the drag distance; the center and scale factors are
        /// then recomputed from the new bounds.
        /// </summary>
        public bool DragHandle(Vector2D startPoint, Vector2D previousPoint, Vector2D currentPoint, double width, double height, Viewport viewport, System.Windows.Input.MouseEventArgs mouseArgs, DrawingObject target, HitRegion handle, List<DrawingObject> drawingObjects, int selectedIndex, bool snap)
        {
            Transform transform = target.CreateTransform(width, height);
            // Flip to WPF coordinates, then undo target's rotation and translation, so the drag is
            // measured along the element's own axes even when it is rotated.
            Point startInObject = transform.Inverse.Transform(FlipToScreen(startPoint, width, height));
            Point previousInObject = transform.Inverse.Transform(FlipToScreen(previousPoint, width, height));
            Point currentInObject = transform.Inverse.Transform(FlipToScreen(currentPoint, width, height));
            // Negating y turns local WPF coordinates back into local y-up coordinates, matching
            // the orientation of GetBounds.
            startPoint = new Vector2D(startInObject.X, -startInObject.Y);
            previousPoint = new Vector2D(previousInObject.X, -previousInObject.Y);
            currentPoint = new Vector2D(currentInObject.X, -currentInObject.Y);
            Bounds localBounds = target.GetBounds(width, height, viewport);
            // For any handle other than the four edge handles below, these all-zero bounds are
            // used unchanged, putting the center at target's own center and setting both scale
            // factors to 0.
            Bounds resizedBounds = new Bounds(0, 0, 0, 0);
            double deltaY = currentPoint.Y - startPoint.Y;
            double deltaX = currentPoint.X - startPoint.X;
            // Resizing never goes below 10 pixels, whether it comes from the drag or from a snap.
            double minimumSize = 10d;

            Bounds targetRect = new Bounds(0, 0, 0, 0);

            // targetRect holds the element's unrotated rectangle in y-up container pixels (X and Y
            // are its left and bottom) and stays all zero when target is rotated.
            if (target.IsUnrotated())
            {
                Bounds unrotatedBounds = target.GetBounds(width, height, viewport);
                targetRect = new Bounds((target.CenterX) * (width) - 0.5 * unrotatedBounds.Width, target.CenterY * height - 0.5 * unrotatedBounds.Height, unrotatedBounds.Width, unrotatedBounds.Height);
            }

            double newWidth = 0d;
            double newHeight = 0d;

            // adjust the width or height of the element, keeping it above the minimum size.

            if (handle == HitRegion.Sweep)
            {
                // For Sweep the bottom stays fixed and the top follows the pointer, so dragging up
                // by 30 adds 30 to the height.
                newHeight = localBounds.Height + deltaY;

                if (newHeight < minimumSize)
                {
                    newHeight = minimumSize;
                }

                resizedBounds = new Bounds(localBounds.X, localBounds.Y, localBounds.Width, newHeight);
            }

            else if (handle == HitRegion.ResizeBottom)
            {
                // For ResizeBottom the left edge stays fixed and the right edge follows the
                // pointer.
                newWidth = localBounds.Width + deltaX;

                if (newWidth < minimumSize)
                {
                    newWidth = minimumSize;
                }

                resizedBounds = new Bounds(localBounds.X, localBounds.Y, newWidth, localBounds.Height);
            }
            else if (handle == HitRegion.Extend)
            {
                // For Extend the top stays fixed and the bottom follows the pointer, so moving
                // down (negative delta in y-up) adds height and Y is shifted to keep the top in
                // place.
                newHeight = localBounds.Height - deltaY;

                if (newHeight < minimumSize)
                {
                    newHeight = minimumSize;
                }

                resizedBounds = new Bounds(localBounds.X, localBounds.Y + localBounds.Height - newHeight, localBounds.Width, newHeight);
            }
            else if (handle == HitRegion.ResizeBottomLeft)
            {
                // For ResizeBottomLeft the right edge stays fixed and the left edge follows the
                // pointer.
                newWidth = localBounds.Width - deltaX;

                if (newWidth < minimumSize)
                {
                    newWidth = minimumSize;
                }

                resizedBounds = new Bounds(localBounds.X + localBounds.Width - newWidth, localBounds.Y, newWidth, localBounds.Height);
            }

            bool snapped = false;

            // Snapping uses unrotated container-space rectangles, so it only runs when snap is set
            // and the element has no rotation. Container edges are tried first, and the moving
            // edge snaps when it is within 5 pixels.
            if (IsUnrotated() && snap) {

                // the element has to be unrotated to snap successfully using this method.

                if (handle == HitRegion.Sweep)
                {
                    // Example: with a container height of 800, a bottom at 300 and a new height of
                    // 497, the top sits at 797, which is 3 pixels from 800, so the height becomes
                    // 500.
                    if (Math.Abs((targetRect.Y + newHeight) - (height)) < 5)
                    {
                        newHeight = height - targetRect.Y;

                        // If the snapped size would fall below the minimum, it is clamped and
                        // snapped stays false, so other elements are still tried.
                        if (newHeight < minimumSize)
                        {
                            newHeight = minimumSize;
                        }
                        else
                        {
                            snapped = true;
                        }
                    }
                }

                else if (handle == HitRegion.ResizeBottom)
                {
                    if (Math.Abs((targetRect.X + newWidth) - (width)) < 5)
                    {
                        newWidth = width - targetRect.X;

                        if (newWidth < minimumSize)
                        {
                            newWidth = minimumSize;
                        }
                        else
                        {
                            snapped = true;
                        }
                    }
                }
                else if (handle == HitRegion.Extend)
                {
                    // Here the moving bottom edge, top minus new height, snaps to the container's
                    // bottom at y = 0 by making the height equal to the top.
                    if (Math.Abs(targetRect.Y + targetRect.Height - newHeight - 0) < 5)
                    {
                        newHeight = targetRect.Y + targetRect.Height;

                        if (newHeight < minimumSize)
                        {
                            newHeight = minimumSize;
                        }
                        else
                        {
                            snapped = true;
                        }
                    }
                }
                else if (handle == HitRegion.ResizeBottomLeft)
                {
                    // The moving left edge snaps to the container's left edge at x = 0.
                    if (Math.Abs(targetRect.X + targetRect.Width - newWidth - 0) < 5)
                    {
                        newWidth = targetRect.X + targetRect.Width;

                        if (newWidth < minimumSize)
                        {
                            newWidth = minimumSize;
                        }
                        else
                        {
                            snapped = true;
                        }
                    }
                }

                // now repeat the same process for the other elements in the list

                for (int i = drawingObjects.Count - 1; i >= 0; i--)
                {
                    // Other elements are visited from the end of the list backward, skipping the
                    // selected index, and the first snap that succeeds stops all later candidates.
                    if (i != selectedIndex && !snapped)
                    {
                        DrawingObject other = drawingObjects[i];

                        if (other.IsUnrotated()) {

                            // Rotated elements are skipped because their rectangles cannot be
                            // compared edge to edge.
                            Bounds otherLocalBounds = other.GetBounds(width, height, viewport);

                            // Builds the other element's unrotated rectangle in y-up container
                            // pixels, the same way as targetRect.
                            Bounds otherRect = new Bounds((other.CenterX) * (width) - 0.5 * otherLocalBounds.Width, other.CenterY * height - 0.5 * otherLocalBounds.Height, otherLocalBounds.Width, otherLocalBounds.Height);

                            if (handle == HitRegion.Sweep)
                            {
                                // A moving top edge snaps only to another element's top edge, and
                                // in the next case a right edge only to another right edge.
                                if (Math.Abs((targetRect.Y + newHeight) - (otherRect.Y + otherRect.Height)) < 5)
                                {
                                    newHeight = otherRect.Y + otherRect.Height - targetRect.Y;

                                    if (newHeight < minimumSize)
                                    {
                                        newHeight = minimumSize;
                                    }
                                    else
                                    {
                                        snapped = true;
                                    }
                                }
                            }
                            else if (handle == HitRegion.ResizeBottom)
                            {
                                if (Math.Abs((targetRect.X + newWidth) - (otherRect.X + otherRect.Width)) < 5)
                                {
                                    newWidth = otherRect.X + otherRect.Width - targetRect.X;

                                    if (newWidth < minimumSize)
                                    {
                                        newWidth = minimumSize;
                                    }
                                    else
                                    {
                                        snapped = true;
                                    }
                                }
                            }
                            else if (handle == HitRegion.Extend)
                            {
                                // A moving bottom edge snaps to another element's bottom edge,
                                // otherRect.Y.
                                if (Math.Abs(targetRect.Y + targetRect.Height - newHeight - otherRect.Y) < 5)
                                {
                                    newHeight = targetRect.Y + targetRect.Height - otherRect.Y;

                                    if (newHeight < minimumSize)
                                    {
                                        newHeight = minimumSize;
                                    }
                                    else
                                    {
                                        snapped = true;
                                    }
                                }
                            }
                            else if (handle == HitRegion.ResizeBottomLeft)
                            {
                                // A moving left edge snaps to another element's left edge,
                                // otherRect.X.
                                if (Math.Abs(targetRect.X + targetRect.Width - newWidth - otherRect.X) < 5)
                                {
                                    newWidth = targetRect.X + targetRect.Width - otherRect.X;

                                    if (newWidth < minimumSize)
                                    {
                                        newWidth = minimumSize;
                                    }
                                    else
                                    {
                                        snapped = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The bounds are rebuilt because snapping may have changed newWidth or newHeight after
            // the first pass; the fixed edges are the same as in the first pass.
            if (handle == HitRegion.Sweep)
            {
                resizedBounds = new Bounds(localBounds.X, localBounds.Y, localBounds.Width, newHeight);
            }
            else if (handle == HitRegion.ResizeBottom)
            {
                resizedBounds = new Bounds(localBounds.X, localBounds.Y, newWidth, localBounds.Height);
            }
            else if (handle == HitRegion.Extend)
            {
                resizedBounds = new Bounds(localBounds.X, localBounds.Y + localBounds.Height - newHeight, localBounds.Width, newHeight);
            }
            else if (handle == HitRegion.ResizeBottomLeft)
            {
                resizedBounds = new Bounds(localBounds.X + localBounds.Width - newWidth, localBounds.Y, newWidth, localBounds.Height);
            }

            // move the center of the element to the center of the resized bounds

            Vector2D resizedCenter = new Vector2D(resizedBounds.X + resizedBounds.Width / 2.0, resizedBounds.Y + resizedBounds.Height / 2.0);

            // Same local-to-container mapping as in ResizeByHandle: negate y, apply target's
            // transform, then flip back with height - y.
            Transform centerTransform = target.CreateTransform(width, height);

            Point screenCenter = centerTransform.Transform(new Point(resizedCenter.X, -resizedCenter.Y));

            Vector2D newCenter = new Vector2D(screenCenter.X, height - screenCenter.Y);

            CenterX = newCenter.X / width;
            CenterY = newCenter.Y / height;
            // Divides the new pixel size by the container size, e.g. 500 by 400 pixels in 1000 by
            // 800 gives 0.5 and 0.5, again written to this instance.
            WidthScaleFactor = resizedBounds.Width / width;
            HeightScaleFactor = resizedBounds.Height / height;

            // True only when the final size came from a container or element edge rather than from
            // the drag or the minimum.
            return snapped;
        }

        /// <summary>
        /// Fills rect with the placeholder image scaled to cover it while keeping its ratio; the
        /// part that overflows to the right or below is cut off by the clip.
        /// </summary>
        public static void DrawEmptyImage(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect rect, double opacity)
        {
            drawingContext.PushClip(new RectangleGeometry(rect));
            Rect imageRect;
            // Example: for a 200 by 100 rect and a square image, the rect is wider, so the image
            // is drawn 200 by 200 from the top-left and its lower half is clipped.
            if ((rect.Width / rect.Height) > (EmptyImage.Width / EmptyImage.Height))
            {
                double imageWidth = rect.Width;
                double imageHeight = imageWidth * (EmptyImage.Height / EmptyImage.Width);
                imageRect = new Rect(rect.X, rect.Y, imageWidth, imageHeight);
            }
            else
            {
                double imageHeight = rect.Height;
                double imageWidth = imageHeight * (EmptyImage.Width / EmptyImage.Height);
                imageRect = new Rect(rect.X, rect.Y, imageWidth, imageHeight);
            }
            // Opacity is pushed after the clip, so the first Pop below removes the opacity and the
            // second removes the clip; both must run to leave the drawing context as it was.
            drawingContext.PushOpacity(opacity);

            drawingContext.DrawImage(EmptyImage, imageRect);
            drawingContext.Pop();
            drawingContext.Pop();
        }

        /// <summary>
        /// Starts with an empty dictionary, so the result holds only the keys that WriteState and
        /// its overrides write.
        /// </summary>
        public System.Collections.Generic.Dictionary<object, object> ToDictionary(bool isPrinting) {
            return WriteState(new System.Collections.Generic.Dictionary<object, object>(), isPrinting);
        }

        /// <summary>
        /// Writes the base fields under fixed short keys and returns the same dictionary; overrides
        /// can add their own keys to the dictionary passed in.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<object, object> WriteState(System.Collections.Generic.Dictionary<object, object> dictionary, bool isPrinting) {
            // Stores the type code as an int from the Kind getter, so a subclass without its own
            // Kind writes the code for Normal.
            dictionary["dobt"] = ((int)(Kind));
            dictionary["dobta"] = Opacity;
            dictionary["dobcx"] = CenterX;
            dictionary["dobcy"] = CenterY;
            dictionary["dorid"] = RotationStep;
            dictionary["dowsf"] = WidthScaleFactor;
            dictionary["dohsf"] = HeightScaleFactor;
            dictionary["dobl"] = IsLocked;
            dictionary["dovi"] = IsVisible;

            return dictionary;
        }

        /// <summary>
        /// Reads back the base fields written by WriteState, except "dobt". A missing key throws
        /// KeyNotFoundException, and a value of the wrong boxed type throws InvalidCastException.
        /// </summary>
        public virtual void ReadState(System.Collections.Generic.Dictionary<object, object> dictionary) {

            Opacity = Convert.ToDouble(dictionary["dobta"]);
            CenterX = Convert.ToDouble(dictionary["dobcx"]);
            CenterY = Convert.ToDouble(dictionary["dobcy"]);
            // The value must be a boxed long; a boxed int, such as the one WriteState puts here,
            // fails the unboxing cast to long.
            RotationStep = (int)((long)dictionary["dorid"]);
            WidthScaleFactor = Convert.ToDouble(dictionary["dowsf"]);
            HeightScaleFactor = Convert.ToDouble(dictionary["dohsf"]);
            // Unboxing requires actual bool values here, so these two keys cannot come back as
            // numbers or strings.
            IsLocked = (bool)dictionary["dobl"];
            IsVisible = (bool)dictionary["dovi"];
        }
    }
}
