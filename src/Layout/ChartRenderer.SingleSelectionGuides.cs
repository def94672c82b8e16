/*
 * Draws dashed alignment guides for the one selected diagram element into a new DrawingVisual,
 * which is then appended to the container. The active element's rectangle is placed from its
 * centre fractions and its bounds. It is first tested against the canvas edges and centre lines,
 * and then against other items in Items: their centres and, when both elements are aligned, their
 * left, right, top and bottom edges, each computed two ways. Each passing test draws a line
 * through ToScreenPoint with one shared dashed pen. A flag set along the way decides whether both
 * elements also get an outline. Tolerances, offsets, colours, margin and loop bounds are all read
 * from ValueTable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// width and height are the canvas size, and centre fractions are scaled by them to pixels.
        /// ActiveItem, SelectedIds and Items are read from the instance, and ActiveItem is
        /// dereferenced without a check, so it must be set before this is called.
        /// </summary>
        public void DrawSingleSelectionGuides(System.Windows.Media.ContainerVisual container, double width, double height, Measurement measurement)
        {
            System.Windows.Media.DrawingVisual visual = new System.Windows.Media.DrawingVisual();
            // WPF stores what is drawn on this context in the visual only when Close is called,
            // which the finally block does before the visual is added to the container.
            System.Windows.Media.DrawingContext dc = visual.RenderOpen();

            // The finally closes the context even when a drawing step throws; the exception still
            // propagates, so the visual is then never added.
            try
            {
                // Colour components and thickness come from the table, and this single pen is
                // reused for every guide line in the method.
                System.Windows.Media.Pen guidePen =
                    new System.Windows.Media.Pen(new SolidColorBrush(new RgbaColor(ValueTable.GetDouble(17636), ValueTable.GetDouble(17644), ValueTable.GetDouble(17652), ValueTable.GetDouble(17660)).MediaColor), ValueTable.GetDouble(17668));
                // WPF measures Dashes entries in multiples of the pen thickness, so the two table
                // values give one dash length and one gap length scaled by it.
                guidePen.DashStyle = new DashStyle();
                guidePen.DashStyle.Dashes = new DoubleCollection();
                guidePen.DashStyle.Dashes.Add(ValueTable.GetDouble(17676));
                guidePen.DashStyle.Dashes.Add(ValueTable.GetDouble(17684));

                // activeIndex is compared with positions in Items to skip the active element, so
                // the first selected id is used as its index in Items.
                int activeIndex = SelectedIds.First();
                // margin is added to centre fractions before they are multiplied by width or
                // height, so it is itself a fraction of the canvas size.
                double margin = ValueTable.GetDouble(17692);
                // Bounds use the same width, height and measurement as the other elements' bounds,
                // so pixel sizes compare in the same units.
                Rectangle2 activeBounds = ActiveItem.GetBounds(width, height, measurement);
                // CenterX and CenterY are canvas fractions scaled to pixels, and the corner is
                // offset from that anchor by a table factor times the bounds size. For example,
                // CenterX 0.25 on width 800 anchors at 200 px.
                Rectangle2 activeRect = new Rectangle2(ActiveItem.CenterX * width - ValueTable.GetDouble(17700) * activeBounds.Width, ActiveItem.CenterY * height - ValueTable.GetDouble(17708) * activeBounds.Height, activeBounds.Width, activeBounds.Height);
                // The rectangle is mirrored inside the canvas height for the outline. For example,
                // height 400, Y 50 and Height 100 give a top of 250.
                System.Windows.Rect activeArea = new System.Windows.Rect(activeRect.X, height - (activeRect.Y + activeRect.Height), activeRect.Width, activeRect.Height);

                // Canvas edges
                if (Math.Abs(ValueTable.GetDouble(17716) - activeRect.X) < ValueTable.GetDouble(17724))
                {
                    // Endpoints are table values, and the far one is pushed past height by a table
                    // amount so the guide spans the canvas.
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17732), ValueTable.GetDouble(17740)), width, height),
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17748), height + ValueTable.GetDouble(17756)), width, height));
                }
                // This is a pixel distance between the canvas width and the element's right edge.
                // For example, width 800, X 700 and Width 95 leave 5 px to compare with the
                // tolerance.
                if (Math.Abs(width - (activeRect.X + activeRect.Width)) < ValueTable.GetDouble(17764))
                {
                    // The vertical guide sits exactly at x = width.
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(width, ValueTable.GetDouble(17772)), width, height),
                        DiagramElement.ToScreenPoint(new Point2(width, height + ValueTable.GetDouble(17780)), width, height));
                }
                // The near edge on the Y axis is compared with a table position, using the same
                // tolerance pattern as the X edges.
                if (Math.Abs(ValueTable.GetDouble(17788) - activeRect.Y) < ValueTable.GetDouble(17796))
                {
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17804), ValueTable.GetDouble(17812)), width, height),
                        DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(17820), ValueTable.GetDouble(17828)), width, height));
                }
                // Y + Height is the element's far edge on the same axis as CenterY * height, so
                // this compares it with the far canvas edge.
                if (Math.Abs(height - (activeRect.Y + activeRect.Height)) < ValueTable.GetDouble(17836))
                {
                    // The horizontal guide sits exactly at y = height.
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17844), height), width, height),
                        DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(17852), height), width, height));
                }
                // Canvas centre lines
                if (Math.Abs(ActiveItem.CenterX - ValueTable.GetDouble(17860)) * width < ValueTable.GetDouble(17868))
                {
                    // The fraction difference is scaled by width so the tolerance is in pixels; a
                    // difference of 0.01 on width 800 is 8 px.
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17876) * width, ValueTable.GetDouble(17884)), width, height),
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17892) * width, height + ValueTable.GetDouble(17900)), width, height));
                }
                // Same test on the Y axis, with the difference scaled by height.
                if (Math.Abs(ActiveItem.CenterY - ValueTable.GetDouble(17908)) * height < ValueTable.GetDouble(17916))
                {
                    // The guide lies at a table fraction of height and runs past width by a table
                    // amount.
                    dc.DrawLine(guidePen,
                        DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(17924), ValueTable.GetDouble(17932) * height), width, height),
                        DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(17940), ValueTable.GetDouble(17948) * height), width, height));
                }
                // The start offset, lower bound and step all come from the table, and the index
                // counts downward.
                for (int index = Items.Count - ValueTable.Get(17956); index >= ValueTable.Get(18280); index -= ValueTable.Get(18276))
                {
                    // The active element is skipped so it is never compared with itself.
                    if (index != activeIndex)
                    {
                        DiagramElement other = Items[index];
                        // The guide runs from the lower to the higher of the two centres and is
                        // stretched by margin at each end. With CenterY 0.2 and 0.7 it spans (0.2 -
                        // margin) to (0.7 + margin) times height.
                        double minY = ActiveItem.CenterY < other.CenterY ? ActiveItem.CenterY : other.CenterY;
                        double maxY = ActiveItem.CenterY > other.CenterY ? ActiveItem.CenterY : other.CenterY;
                        // The X range sets the length of the horizontal guides, just as the Y
                        // range sets the vertical ones.
                        double minX = ActiveItem.CenterX < other.CenterX ? ActiveItem.CenterX : other.CenterX;
                        double maxX = ActiveItem.CenterX > other.CenterX ? ActiveItem.CenterX : other.CenterX;

                        // Each other element is placed with the same formula as the active one,
                        // using its own table factors.
                        Rectangle2 otherBounds = other.GetBounds(width, height, measurement);
                        Rectangle2 otherRect = new Rectangle2(other.CenterX * width - ValueTable.GetDouble(17960) * otherBounds.Width, other.CenterY * height - ValueTable.GetDouble(17968) * otherBounds.Height, otherBounds.Width, otherBounds.Height);
                        // Mirrored like activeArea, so the two outlines are in the same frame.
                        System.Windows.Rect otherArea = new System.Windows.Rect(otherRect.X, height - (otherRect.Y + otherRect.Height), otherRect.Width, otherRect.Height);

                        // Each guide that is drawn overwrites this flag, so it ends with the value
                        // set by the last matching test, or keeps this initial table value if none
                        // matched.
                        bool highlight = ValueTable.Get(17976) != 0;
                        // Centres in line
                        if (Math.Abs(ActiveItem.CenterX - other.CenterX) * width < ValueTable.GetDouble(17980))
                        {
                            // The vertical guide runs through the active centre. For example,
                            // centres 0.5 and 0.505 on width 800 are 4 px apart.
                            dc.DrawLine(guidePen,
                                DiagramElement.ToScreenPoint(new Point2(ActiveItem.CenterX * width, (minY - margin) * height), width, height),
                                DiagramElement.ToScreenPoint(new Point2(ActiveItem.CenterX * width, (maxY + margin) * height), width, height));
                            highlight = ValueTable.Get(17988) != 0;
                        }
                        // Same centre test on Y; the horizontal guide uses the X range widened by
                        // margin.
                        if (Math.Abs(ActiveItem.CenterY - other.CenterY) * height < ValueTable.GetDouble(17992))
                        {
                            dc.DrawLine(guidePen,
                                DiagramElement.ToScreenPoint(new Point2((minX - margin) * width, ActiveItem.CenterY * height), width, height),
                                DiagramElement.ToScreenPoint(new Point2((maxX + margin) * width, ActiveItem.CenterY * height), width, height));
                            highlight = ValueTable.Get(18000) != 0;
                        }

                        // Extents are fractions of canvas height and are read only by the aligned
                        // edge tests below.
                        double activeExtent;
                        if (ActiveItem.IsCircular)
                        {
                            // Extents are fractions of canvas height, so pixel sizes are divided
                            // by height. For example, width 800, WidthScaleFactor 0.1, Pitch 2 and
                            // height 400 give 0.1. A Pitch of zero gives an infinite or NaN
                            // extent, and then every vertical edge test that uses it fails.
                            activeExtent = width * ActiveItem.WidthScaleFactor / ActiveItem.Pitch / height;
                        }
                        else if ((int)ActiveItem.Kind == ValueTable.Get(18004))
                        {
                            // The cast holds only because Kind matched that table value.
                            activeExtent = ((TextAnnotation)ActiveItem).GetExtent(width, height, measurement) / height;
                        }
                        else
                        {
                            // HeightScaleFactor is used directly as a height fraction, with no
                            // pixel conversion.
                            activeExtent = ActiveItem.HeightScaleFactor;
                        }

                        double otherExtent;
                        // Same extent rules for the other element; its Kind is compared with its
                        // own table value, and a zero Pitch gives a non-finite extent here too.
                        if (other.IsCircular)
                        {
                            otherExtent = width * other.WidthScaleFactor / other.Pitch / height;
                        }
                        else if ((int)other.Kind == ValueTable.Get(18008))
                        {
                            otherExtent = ((TextAnnotation)other).GetExtent(width, height, measurement) / height;
                        }
                        else
                        {
                            otherExtent = other.HeightScaleFactor;
                        }

                        // Edge tests run only when both elements are aligned; otherwise only the
                        // centre tests can change highlight.
                        if (ActiveItem.IsAligned())
                        {
                            if (other.IsAligned())
                            {
                                // Left edges are compared in fractions, as centre minus a table
                                // factor times WidthScaleFactor, and the difference is scaled to
                                // pixels. For example, edges at 0.300 and 0.305 on width 800 are 4
                                // px apart.
                                if (Math.Abs(ActiveItem.CenterX - ValueTable.GetDouble(18012) * ActiveItem.WidthScaleFactor - (other.CenterX - ValueTable.GetDouble(18020) * other.WidthScaleFactor)) * width < ValueTable.GetDouble(18028))
                                {
                                    // The guide is drawn at the active element's edge, spanning
                                    // both centres plus margin.
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((ActiveItem.CenterX - ValueTable.GetDouble(18036) * ActiveItem.WidthScaleFactor) * width, (minY - margin) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((ActiveItem.CenterX - ValueTable.GetDouble(18044) * ActiveItem.WidthScaleFactor) * width, (maxY + margin) * height), width, height));
                                    highlight = ValueTable.Get(18052) != 0;
                                }
                                // Same fraction-based test for the right edges, with a plus sign.
                                if (Math.Abs(ActiveItem.CenterX + ValueTable.GetDouble(18056) * ActiveItem.WidthScaleFactor - (other.CenterX + ValueTable.GetDouble(18064) * other.WidthScaleFactor)) * width < ValueTable.GetDouble(18072))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((ActiveItem.CenterX + ValueTable.GetDouble(18080) * ActiveItem.WidthScaleFactor) * width, (minY - margin) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((ActiveItem.CenterX + ValueTable.GetDouble(18088) * ActiveItem.WidthScaleFactor) * width, (maxY + margin) * height), width, height));
                                    highlight = ValueTable.Get(18096) != 0;
                                }
                                // Left edges are compared again in pixels from the GetBounds
                                // rectangles, so one pair can pass both this test and the
                                // fraction-based one and get two lines.
                                if (Math.Abs(otherRect.X - activeRect.X) < ValueTable.GetDouble(18100))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2(activeRect.X, (minY - margin) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2(activeRect.X, (maxY + margin) * height), width, height));
                                    highlight = ValueTable.Get(18108) != 0;
                                }
                                // Right edges are compared in pixels as X + Width.
                                if (Math.Abs(otherRect.X + otherRect.Width - (activeRect.X + activeRect.Width)) < ValueTable.GetDouble(18112))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2(activeRect.X + activeRect.Width, (minY - margin) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2(activeRect.X + activeRect.Width, (maxY + margin) * height), width, height));
                                    highlight = ValueTable.Get(18120) != 0;
                                }
                                // Vertical edges are taken as centre minus a table factor times
                                // the extent, so the Pitch and text extents above decide these
                                // lines.
                                if (Math.Abs(ActiveItem.CenterY - ValueTable.GetDouble(18124) * activeExtent - (other.CenterY - ValueTable.GetDouble(18132) * otherExtent)) * height < ValueTable.GetDouble(18140))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((minX - margin) * width, (ActiveItem.CenterY - ValueTable.GetDouble(18148) * activeExtent) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((maxX + margin) * width, (ActiveItem.CenterY - ValueTable.GetDouble(18156) * activeExtent) * height), width, height));
                                    highlight = ValueTable.Get(18164) != 0;
                                }
                                // The opposite vertical edge, with the extent added.
                                if (Math.Abs(ActiveItem.CenterY + ValueTable.GetDouble(18168) * activeExtent - (other.CenterY + ValueTable.GetDouble(18176) * otherExtent)) * height < ValueTable.GetDouble(18184))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((minX - margin) * width, (ActiveItem.CenterY + ValueTable.GetDouble(18192) * activeExtent) * height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((maxX + margin) * width, (ActiveItem.CenterY + ValueTable.GetDouble(18200) * activeExtent) * height), width, height));
                                    highlight = ValueTable.Get(18208) != 0;
                                }
                                // The near Y edges of the pixel rectangles are compared.
                                if (Math.Abs(otherRect.Y - activeRect.Y) < ValueTable.GetDouble(18212))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((minX - margin) * width, activeRect.Y), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((maxX + margin) * width, activeRect.Y), width, height));
                                    highlight = ValueTable.Get(18220) != 0;
                                }
                                // The far edges, Y + Height, are compared on the same axis.
                                if (Math.Abs(otherRect.Y + otherRect.Height - (activeRect.Y + activeRect.Height)) < ValueTable.GetDouble(18224))
                                {
                                    dc.DrawLine(guidePen,
                                        DiagramElement.ToScreenPoint(new Point2((minX - margin) * width, activeRect.Y + activeRect.Height), width, height),
                                        DiagramElement.ToScreenPoint(new Point2((maxX + margin) * width, activeRect.Y + activeRect.Height), width, height));
                                    highlight = ValueTable.Get(18232) != 0;
                                }
                            }
                        }

                        // Both elements are outlined together, using their mirrored Rects.
                        if (highlight)
                        {
                            // A separate pen with its own table colour and thickness is built for
                            // each highlighted pair.
                            System.Windows.Media.Pen highlightPen =
                                new System.Windows.Media.Pen(new SolidColorBrush(new RgbaColor(ValueTable.GetDouble(18236), ValueTable.GetDouble(18244), ValueTable.GetDouble(18252), ValueTable.GetDouble(18260)).MediaColor), ValueTable.GetDouble(18268));
                            // The Rects are already mirrored, so they are drawn directly without
                            // ToScreenPoint.
                            dc.DrawGeometry(null, highlightPen, new RectangleGeometry(otherArea));
                            dc.DrawGeometry(null, highlightPen, new RectangleGeometry(activeArea));
                        }
                    }
                }
            }
            finally
            {
                if (dc != null)
                {
                    // Closing commits all lines and outlines to the visual.
                    dc.Close();
                }
            }
            // The visual is added only after Close, and each call adds another child to the
            // container.
            container.Children.Add(visual);
        }
    }
}
