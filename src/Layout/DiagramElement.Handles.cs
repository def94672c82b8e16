/*
 * Computes small rectangle and ellipse geometries positioned relative to a given Rect and draws
 * them through a DrawingContext. Each position combines rect-derived terms: SingletonHolder84,
 * optionally plus a ValueTable-scaled RectHeightReader value, for the first coordinate, and
 * InstanceHolder103, optionally plus a scaled RectBottomReader value, for the second. Build
 * methods return fresh lists in a fixed order, CreateMarkerRectangle and CreateMarkerEllipse shape
 * one item around a point, and each Draw method rebuilds its list and hands every item to
 * TitleStyle.Call. No state is kept between calls, so the rect passed in alone decides what is
 * drawn.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    public abstract partial class DiagramElement
    {
        /// <summary>
        /// The anchor's first coordinate is SingletonHolder84 plus a ValueTable fraction of
        /// RectHeightReader, and its second is the full InstanceHolder103 plus RectBottomReader
        /// sum.
        /// </summary>
        public EllipseGeometry CreateCornerEllipse(Rect rect)
        {
            Point anchor = new Point();
            SingletonHolder483.Invoke(ref anchor, SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(16256) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect));
            Point center = new Point();
            // Only the second coordinate changes; the first is copied from the anchor, so editing
            // this ValueTable offset moves the ellipse along one axis only.
            SingletonHolder483.Invoke(ref center, InstanceHolder094.Invoke(ref anchor), PointYReader.Invoke(ref anchor) + ValueTable.GetDouble(16264));
            // The two trailing ValueTable values go to SingletonHolder59 together with a new Point
            // built from the center's components.
            return SingletonHolder59.Invoke(new Point(InstanceHolder094.Invoke(ref center), PointYReader.Invoke(ref center)), ValueTable.GetDouble(16272), ValueTable.GetDouble(16280));
        }
        public void DrawRectangleGroup(DrawingContext context, Rect rect)
        {
            List<Geometry> geometries;
            // The list is rebuilt from the rect on every call, so nothing is cached between draws.
            geometries = BuildEdgeRectangles(rect);
            List<Geometry>.Enumerator enumerator;
            enumerator = Coupon.Call(geometries);
            // The finally block disposes the enumerator even if a draw call throws partway through
            // the list.
            try
            {
                while (SingletonHolder69.Invoke(ref enumerator))
                {
                    Geometry geometry;
                    geometry = SingletonHolder492.Invoke(ref enumerator);
                    // Every geometry gets the same SingletonHolder154 and NoteKind arguments; the
                    // ValueTable value given to NoteKind differs per Draw method.
                    TitleStyle.Call(context, SingletonHolder154.Invoke(), NoteKind.Invoke(SingletonHolder932.Invoke(), ValueTable.GetDouble(16288)), geometry);
                }
            }

            finally { enumerator.Dispose(); }
        }
        /// <summary>
        /// Returns exactly two rectangles from CreateMarkerRectangle: the first uses
        /// SingletonHolder84 plus the full RectHeightReader term, the second SingletonHolder84
        /// alone, and both add a ValueTable fraction of RectBottomReader to InstanceHolder103.
        /// </summary>
        public List<Geometry> BuildEdgeRectangles(Rect rect)
        {
            List<Geometry> geometries;
            geometries = Beacon.Invoke();
            Point first = new Point();
            SingletonHolder483.Invoke(ref first, SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(16296) * RectBottomReader.Invoke(ref rect));
            Point second = new Point();
            SingletonHolder483.Invoke(ref second, SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(16304) * RectBottomReader.Invoke(ref rect));
            // Add order fixes list order, which is also the drawing order.
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(first));
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(second));
            return geometries;
        }
        /// <summary>
        /// Same loop as DrawRectangleGroup, but over the four rectangles from BuildInnerRectangles
        /// and with its own ValueTable value for NoteKind.
        /// </summary>
        public void DrawInnerRectangles(DrawingContext context, Rect rect)
        {
            List<Geometry> geometries;
            geometries = BuildInnerRectangles(rect);
            List<Geometry>.Enumerator enumerator;
            enumerator = Coupon.Call(geometries);
            try
            {
                while (SingletonHolder69.Invoke(ref enumerator))
                {
                    Geometry geometry;
                    geometry = SingletonHolder492.Invoke(ref enumerator);
                    TitleStyle.Call(context, SingletonHolder154.Invoke(), NoteKind.Invoke(SingletonHolder932.Invoke(), ValueTable.GetDouble(16312)), geometry);
                }
            }

            finally { enumerator.Dispose(); }
        }
        /// <summary>
        /// Returns four rectangles in order: first and third scale RectHeightReader with zero or
        /// the full bottom term, while second and fourth take the full or zero RectHeightReader
        /// term with a scaled RectBottomReader term.
        /// </summary>
        public List<Geometry> BuildInnerRectangles(Rect rect)
        {
            List<Geometry> geometries;
            geometries = Beacon.Invoke();
            Point first = new Point();
            SingletonHolder483.Invoke(ref first, SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(16320) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect));
            Point second = new Point();
            SingletonHolder483.Invoke(ref second, SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(16328) * RectBottomReader.Invoke(ref rect));
            Point third = new Point();
            SingletonHolder483.Invoke(ref third, SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(16336) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect));
            Point fourth = new Point();
            SingletonHolder483.Invoke(ref fourth, SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(16344) * RectBottomReader.Invoke(ref rect));
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(first));
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(second));
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(third));
            SingletonHolder302.Call(geometries, CreateMarkerRectangle(fourth));
            return geometries;
        }
        /// <summary>
        /// The corner is offset from the point by two ValueTable values and the size comes from two
        /// more, so every marker has the same size and sits the same way around its point, whatever
        /// the source rect.
        /// </summary>
        public Geometry CreateMarkerRectangle(Point point)
        {
            return InstanceHolder016.Invoke(new Rect(InstanceHolder094.Invoke(ref point) - ValueTable.GetDouble(16352), PointYReader.Invoke(ref point) - ValueTable.GetDouble(16360), ValueTable.GetDouble(16368), ValueTable.GetDouble(16376)));
        }
        /// <summary>
        /// Returns four ellipses ordered topLeft, topRight, bottomRight, bottomLeft, each adding
        /// zero or the full RectHeightReader and RectBottomReader terms. Example: if
        /// SingletonHolder84, InstanceHolder103, RectHeightReader and RectBottomReader give 10, 20,
        /// 40 and 30, the points are (10,20), (50,20), (50,50) and (10,50).
        /// </summary>
        public List<EllipseGeometry> BuildMarkerEllipses(Rect rect)
        {
            List<EllipseGeometry> ellipses;
            ellipses = SingletonHolder013.Invoke();
            Point topLeft = new Point();
            SingletonHolder483.Invoke(ref topLeft, SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect));
            Point topRight = new Point();
            SingletonHolder483.Invoke(ref topRight, SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect));
            Point bottomRight = new Point();
            SingletonHolder483.Invoke(ref bottomRight, SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect));
            Point bottomLeft = new Point();
            SingletonHolder483.Invoke(ref bottomLeft, SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect));
            SingletonHolder102.Call(ellipses, CreateMarkerEllipse(topLeft));
            SingletonHolder102.Call(ellipses, CreateMarkerEllipse(topRight));
            SingletonHolder102.Call(ellipses, CreateMarkerEllipse(bottomRight));
            SingletonHolder102.Call(ellipses, CreateMarkerEllipse(bottomLeft));
            return ellipses;
        }
        /// <summary>
        /// Both size arguments come from ValueTable, so every marker ellipse has the same shape,
        /// built around a new Point copied from the given one.
        /// </summary>
        public EllipseGeometry CreateMarkerEllipse(Point point)
        {
            return SingletonHolder59.Invoke(new Point(InstanceHolder094.Invoke(ref point), PointYReader.Invoke(ref point)), ValueTable.GetDouble(16384), ValueTable.GetDouble(16392));
        }
        /// <summary>
        /// Rebuilds the four ellipses from the rect and draws each; the enumerator from
        /// SingletonHolder32 is disposed in finally even if a draw fails.
        /// </summary>
        public void DrawMarkerEllipses(DrawingContext context, Rect rect)
        {
            List<EllipseGeometry> ellipses;
            ellipses = BuildMarkerEllipses(rect);
            List<EllipseGeometry>.Enumerator enumerator;
            enumerator = SingletonHolder32.Call(ellipses);
            try
            {
                while (EllipseEnumeratorMoveNext.Invoke(ref enumerator))
                {
                    EllipseGeometry ellipse;
                    ellipse = InstanceHolder36.Invoke(ref enumerator);
                    // Uses the same SingletonHolder154 and NoteKind pairing as the rectangle draw
                    // methods, with a separate ValueTable value.
                    TitleStyle.Call(context, SingletonHolder154.Invoke(), NoteKind.Invoke(SingletonHolder932.Invoke(), ValueTable.GetDouble(16400)), ellipse);
                }
            }

            finally { enumerator.Dispose(); }
        }
    }
}
