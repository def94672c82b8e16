/*
 * Defines the abstract base for diagram elements, whose position and size are stored as fractions
 * of the page and scaled by the width and height passed into each call. GetLocation,
 * GetSpacedLength and GetExtent turn those fractions into page units. GetBounds centres a box of
 * that size on the origin, BuildTransform rotates it and moves it to the element's screen
 * position, and ContainsPoint and CollidesWith test against the result. Subclasses supply
 * rendering, hit targets, cloning and descriptions, and can override the shape properties that
 * GetExtent reads. The drawing helpers all stroke with the dashed pen built by CreateBorderPen.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ColorPickerControl;

namespace Layout {
    public abstract partial class DiagramElement {
        public double Opacity;

        public double CenterX;

        public double CenterY;

        public int RotationStep;

        public double WidthScaleFactor;

        public double HeightScaleFactor;

        public bool IsLocked;

        public bool IsVisible;

        public abstract Grade ResolveTarget(Point2 point, double width, double height, Measurement measurement, DragKind dragKind);

        public abstract DiagramElement Clone();

        public abstract string Describe();

        public abstract void Render(ContainerVisual container, double width, double height, Measurement measurement, bool isSelected, bool isHighlighted, DragKind dragKind, double offsetX, double offsetY, BackgroundWorker worker, Document document);

        public DiagramElement() {
            Opacity = 1d;
            CenterX = 1d;
            CenterY = 1d;
            RotationStep = 0;
            // Both scale factors start at zero, so a new element has zero-size bounds until a
            // caller or subclass sets them.
            WidthScaleFactor = 0d;
            HeightScaleFactor = 0d;
            IsLocked = false;
            IsVisible = true;
        }

        public static BitmapImage StartImage = new BitmapImage(new Uri("pack://application:,,,/ZQObdaTia;component/Images/lock.png"));

        public static BitmapImage EndImage = new BitmapImage(new Uri("pack://application:,,,/ZQObdaTia;component/Images/handler.png"));

        /// <summary>
        /// Copies only the fields declared here; a subclass with its own state overrides this to
        /// copy that state as well.
        /// </summary>
        public virtual void CopyStateTo(DiagramElement target) {
            target.Opacity = Opacity;
            target.CenterX = CenterX;
            target.CenterY = CenterY;
            target.RotationStep = RotationStep;
            target.WidthScaleFactor = WidthScaleFactor;
            target.HeightScaleFactor = HeightScaleFactor;
            target.IsLocked = IsLocked;
            target.IsVisible = IsVisible;
        }

        public double RotationAngle {
            get {
                // RotationStep holds the angle in degrees, as the rotate drag stores it, so RotationStep 90
                // gives 90.
                return RotationStep;
            }
        }

        public virtual bool IsRotatable {
            get {
                return true;
            }
        }

        public static double DefaultWidth() {
            return 10.0;
        }

        public static double DefaultHeight() {
            return 5.0;
        }

        /// <summary>
        /// C# keeps the sign in %, so -90 and 270 both count as aligned, while 45 does not.
        /// </summary>
        public bool IsAligned() {
            if (RotationStep % 90 == 0) {
                return (true);
            } else {
                return (false);
            }
        }

        public virtual bool IsCircular {
            get {
                return false;
            }
        }

        public virtual double Pitch {
            get {
                return 1;
            }
        }

        public virtual Alignment Kind {
            get {
                return Alignment.Line;
            }
        }

        /// <summary>
        /// Returns null for any other Alignment value, so callers must handle a missing element.
        /// </summary>
        public static DiagramElement Create(Alignment kind) {
            if (kind == Alignment.Line) {
                return (new ArcNode());
            } else if (kind == Alignment.Rectangle) {
                return (new ShapeLayer());
            } else if (kind == Alignment.Ellipse) {
                return (new ImageSeries());
            } else if (kind == Alignment.TextBox) {
                return (new CornerHandle());
            } else if (kind == Alignment.Image) {
                return (new TextAnnotation());
            } else {
                return (null);
            }
        }

        public Point2 GetLocation(double width, double height) {
            // CenterX and CenterY are fractions of the page size. 0.5 on a 400-wide page gives X =
            // 200.
            return new Point2(CenterX * width, CenterY * height);
        }

        public virtual double GetSpacedLength(double width, double height, Measurement measurement) {
            // WidthScaleFactor is a fraction of the page width. Width 200 and 0.25 give 50.
            return (width * WidthScaleFactor);
        }

        /// <summary>
        /// A circular element's extent comes from its length divided by Pitch. With a length of 50
        /// and the default Pitch of 1 it is 50 by 50; a Pitch of 2 gives 25. Other elements use
        /// HeightScaleFactor as a fraction of the page height.
        /// </summary>
        public virtual double GetExtent(double width, double height, Measurement measurement) {
            if (IsCircular) {
                return (GetSpacedLength(width, height, measurement) / Pitch);
            } else {
                return (height * HeightScaleFactor);
            }
        }

        /// <summary>
        /// Flips Y so that page coordinates, which grow upward, match WPF screen coordinates, which
        /// grow downward. On a page 300 high, Y = 100 becomes 200.
        /// </summary>
        public static System.Windows.Point ToScreenPoint(Point2 location, double width, double height) {
            return (new System.Windows.Point(location.X, height - location.Y));
        }

        public Transform BuildTransform(double width, double height) {
            System.Windows.Point origin = ToScreenPoint(GetLocation(width, height), width, height);
            TransformGroup group = new TransformGroup();
            // WPF turns positive angles clockwise on screen, whose Y axis points down, so RotationStep is
            // negated. Rotating before translating turns the element about its own origin rather
            // than the page corner.
            group.Children.Add(new RotateTransform(-RotationStep));
            group.Children.Add(new TranslateTransform(origin.X, origin.Y));
            return (group);
        }

        /// <summary>
        /// The box is centred on the element's own origin, so BuildTransform can place it. A length
        /// of 50 and an extent of 20 give (-25, -10, 50, 20).
        /// </summary>
        public Rectangle2 GetBounds(double width, double height, Measurement measurement) {
            double length = GetSpacedLength(width, height, measurement);
            double extent = GetExtent(width, height, measurement);
            return new Rectangle2(-length * 0.5, -extent * 0.5, length, extent);
        }

        public bool CollidesWith(DiagramElement other, double width, double height, Measurement measurement) {
            // Both elements must sit at a multiple of 90 degrees, or they always count as colliding.
            if (IsAligned()) {
                if (other.IsAligned()) {
                    Rectangle2 ownBounds = GetBounds(width, height, measurement);
                    // Each area is the centred bounds shifted by the centre in page units.
                    // Rotation is ignored here because only aligned elements reach this point.
                    Rectangle2 ownArea = new Rectangle2(CenterX * width + ownBounds.X, CenterY * height + ownBounds.Y, ownBounds.Width, ownBounds.Height);
                    Rectangle2 otherBounds = other.GetBounds(width, height, measurement);
                    Rectangle2 otherArea = new Rectangle2(other.CenterX * width + otherBounds.X, other.CenterY * height + otherBounds.Y, otherBounds.Width, otherBounds.Height);
                    // The comparisons are strict, so elements whose edges only touch still count
                    // as colliding. For example, ownArea.X equal to the other's right edge falls
                    // through to true.
                    if (ownArea.X > otherArea.X + otherArea.Width) {
                        return false;
                    } else if (otherArea.X > ownArea.X + ownArea.Width) {
                        return false;
                    } else if (ownArea.Y > otherArea.Y + otherArea.Height) {
                        return false;
                    } else if (otherArea.Y > ownArea.Y + ownArea.Height) {
                        return false;
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// Maps the page point to screen space and then through the inverse of BuildTransform into
        /// the element's local frame. That lets a rotated element be tested against its unrotated
        /// centred bounds.
        /// </summary>
        public bool ContainsPoint(Point2 point, double width, double height, Measurement measurement) {
            Transform transform = BuildTransform(width, height);
            System.Windows.Point local = transform.Inverse.Transform(ToScreenPoint(point, width, height));
            Rectangle2 bounds = GetBounds(width, height, measurement);
            Rect area = new Rect();
            area.X = bounds.X;
            area.Y = bounds.Y;
            area.Width = bounds.Width;
            area.Height = bounds.Height;
            // Rect.Contains includes the edges, so a point exactly on the border counts as inside.
            return (area.Contains(local));
        }

        /// <summary>
        /// Does nothing here; subclasses that react to a dragged point override it.
        /// </summary>
        public virtual void Update(Point2 point, double width, double height, Measurement measurement) {
        }

        public void DrawBorder(DrawingContext drawingContext, Rect bounds) {
            System.Windows.Media.Pen pen = CreateBorderPen();
            // WPF scales dash lengths by pen thickness, so this 2-unit border draws 8 units on and
            // 4 off. The 1-unit highlight draws 4 on and 2 off.
            pen.Thickness = 2;
            drawingContext.DrawRectangle(null, pen, bounds);
        }

        /// <summary>
        /// A new pen is built on every call, so changing one caller's thickness does not affect the
        /// others.
        /// </summary>
        public System.Windows.Media.Pen CreateBorderPen() {
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(255, 22, 156, 209)), 1);
            pen.DashStyle = new DashStyle();
            pen.DashStyle.Dashes = new DoubleCollection();
            pen.DashStyle.Dashes.Add(4);
            pen.DashStyle.Dashes.Add(2);
            return (pen);
        }

        public void DrawHighlight(DrawingContext drawingContext, Rect bounds) {
            System.Windows.Media.Pen pen = CreateBorderPen();
            drawingContext.DrawRectangle(null, pen, bounds);
        }

        public void DrawMarker(DrawingContext drawingContext, Rect bounds) {
            // Starts the marker at the bottom centre of the bounds and runs a 20-unit line
            // downward in screen space.
            System.Windows.Point start = new Point(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height);
            System.Windows.Point end = new Point(start.X, start.Y + 20);
            System.Windows.Media.Pen pen = CreateBorderPen();
            drawingContext.DrawLine(pen, start, end);
            System.Windows.Media.EllipseGeometry corner = CreateCornerEllipse(bounds);
            drawingContext.DrawGeometry(Brushes.Black, new System.Windows.Media.Pen(Brushes.White, 1), corner);
            // Centres the 16 by 16 image on the line's end by offsetting 8 units in each
            // direction.
            drawingContext.DrawImage(StartImage, new Rect(end.X - 8, end.Y - 8, 16, 16));
        }
    }
}
