/*
 * Resizes a diagram element by dragging one of its edges, draws the shared end image into a
 * rectangle, and builds a property dictionary for the element. DragEdge maps the drag's screen
 * points into the target's local frame and grows or shrinks the target's bounds along the side
 * chosen by handle. It can snap the moving edge to the canvas edge or to edges of other aligned
 * elements. It then writes the result back as this element's normalized center and scale factors.
 * DrawIcon and CreateProperties do not depend on that path or on each other.
 */
namespace Layout {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Media;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    public abstract partial class DiagramElement {

        /// <summary>
        /// The return value is the snapped flag. It starts from a table value and is reassigned
        /// only when a snap succeeds without the length being clamped to minSize. Bounds and
        /// transforms come from target, but the new center and scale are written into this element.
        /// </summary>
        public bool DragEdge(Point2 startPoint, Point2 midPoint, Point2 endPoint, double canvasWidth, double canvasHeight, Measurement measurement, MouseEventArgs mouseArgs, DiagramElement target, Grade handle, List<DiagramElement> elements, int selfIndex, bool snapEnabled) {
            // Built once from target and used in both directions: its Inverse maps the drag points
            // in, and the transform itself maps the new center back out at the end.
            Transform canvasTransform = target.BuildTransform(canvasWidth, canvasHeight);
            Point point0 = canvasTransform.Inverse.Transform(ToScreenPoint(startPoint, canvasWidth, canvasHeight));
            Point point1 = canvasTransform.Inverse.Transform(ToScreenPoint(midPoint, canvasWidth, canvasHeight));
            Point point2 = canvasTransform.Inverse.Transform(ToScreenPoint(endPoint, canvasWidth, canvasHeight));
            // Negating Y turns the local points into a y-up frame. The end of the method negates
            // again before transforming back, so the two flips must stay paired.
            startPoint = new Point2(point0.X, -point0.Y);
            midPoint = new Point2(point1.X, -point1.Y);
            endPoint = new Point2(point2.X, -point2.Y);
            Rectangle2 t = target.GetBounds(canvasWidth, canvasHeight, measurement);
            Rectangle2 r = new Rectangle2(ValueTable.GetDouble(17060), ValueTable.GetDouble(17068), ValueTable.GetDouble(17076), ValueTable.GetDouble(17084));
            // Drag offsets in the y-up frame. height holds the horizontal offset (end X minus
            // start X) and feeds only the width branches.
            double deltaY = endPoint.Y - startPoint.Y;
            double height = endPoint.X - startPoint.X;
            double minSize = ValueTable.GetDouble(17092);
            Rectangle2 d = new Rectangle2(ValueTable.GetDouble(17100), ValueTable.GetDouble(17108), ValueTable.GetDouble(17116), ValueTable.GetDouble(17124));
            double x;
            double y;
            bool snapped;
            Point2 center;
            Transform t2;
            Point screenCenter;
            Point2 position;
            // For an aligned target, d is replaced by a pixel box: the normalized center times the
            // canvas size, minus a table factor of the bounds size. The snap tests below measure
            // edges from this box.
            if (target.IsAligned()) {
                Rectangle2 b = target.GetBounds(canvasWidth, canvasHeight, measurement);
                d = new Rectangle2(target.CenterX * canvasWidth - ValueTable.GetDouble(17132) * b.Width, target.CenterY * canvasHeight - ValueTable.GetDouble(17140) * b.Height, b.Width, b.Height);
            }
            x = ValueTable.GetDouble(17148);
            y = ValueTable.GetDouble(17156);
            // First pass: each handle changes one side length by the drag offset and clamps it to
            // minSize. For example, t.Height 100 and deltaY 30 give y 130, while a deltaY of -95
            // gives 5, which becomes minSize if minSize is larger.
            if ((int)handle == ValueTable.Get(17164)) {
                y = t.Height + deltaY;
                if (y < minSize) {
                    y = minSize;
                }
                r = new Rectangle2(t.X, t.Y, t.Width, y);
            } else if ((int)handle == ValueTable.Get(17168)) {
                x = t.Width + height;
                if (x < minSize) {
                    x = minSize;
                }
                r = new Rectangle2(t.X, t.Y, x, t.Height);
            } else if ((int)handle == ValueTable.Get(17172)) {
                // Here the length shrinks as deltaY grows, and the far side stays fixed. For
                // example, t.Y 50, t.Height 100 and deltaY 20 give y 80 and r.Y 70, so r still
                // ends at 150.
                y = t.Height - deltaY;
                if (y < minSize) {
                    y = minSize;
                }
                r = new Rectangle2(t.X, t.Y + t.Height - y, t.Width, y);
            } else if ((int)handle == ValueTable.Get(17176)) {
                x = t.Width - height;
                if (x < minSize) {
                    x = minSize;
                }
                r = new Rectangle2(t.X + t.Width - x, t.Y, x, t.Height);
            }
            snapped = ValueTable.Get(17180) != 0;
            // Snapping runs only when this element is aligned and snapEnabled is set. The
            // non-short-circuit & calls IsAligned even when snapping is off.
            if (IsAligned() & snapEnabled) {
                if ((int)handle == ValueTable.Get(17184)) {
                    // When the moving edge lies within a table tolerance of the canvas edge, the
                    // length is reset so d's edge lands exactly on canvasHeight. A snap that would
                    // drop below minSize is clamped and leaves snapped unchanged, so the element
                    // loop can still try.
                    if (Math.Abs(d.Y + y - canvasHeight) < ValueTable.GetDouble(17188)) {
                        y = canvasHeight - d.Y;
                        if (y < minSize) {
                            y = minSize;
                        } else {
                            snapped = ValueTable.Get(17196) != 0;
                        }
                    }
                } else if ((int)handle == ValueTable.Get(17200)) {
                    if (Math.Abs(d.X + x - canvasWidth) < ValueTable.GetDouble(17204)) {
                        x = canvasWidth - d.X;
                        if (x < minSize) {
                            x = minSize;
                        } else {
                            snapped = ValueTable.Get(17212) != 0;
                        }
                    }
                } else if ((int)handle == ValueTable.Get(17216)) {
                    // For handles whose opposite side moves, the test subtracts the length from
                    // d's far edge and compares the result with a table offset.
                    if (Math.Abs(d.Y + d.Height - y - ValueTable.GetDouble(17220)) < ValueTable.GetDouble(17228)) {
                        y = d.Y + d.Height;
                        if (y < minSize) {
                            y = minSize;
                        } else {
                            snapped = ValueTable.Get(17236) != 0;
                        }
                    }
                } else if ((int)handle == ValueTable.Get(17240)) {
                    if (Math.Abs(d.X + d.Width - x - ValueTable.GetDouble(17244)) < ValueTable.GetDouble(17252)) {
                        x = d.X + d.Width;
                        if (x < minSize) {
                            x = minSize;
                        } else {
                            snapped = ValueTable.Get(17260) != 0;
                        }
                    }
                }
                // Walks the element list using a table-driven start, bound and step. Once any snap
                // sets snapped, the remaining iterations do nothing, so the first element visited
                // that produces a snap wins.
                for (int i = elements.Count - ValueTable.Get(17264); i >= ValueTable.Get(17352); i -= ValueTable.Get(17348)) {
                    if (i != selfIndex && !snapped) {
                        DiagramElement other = elements[i];
                        if (other.IsAligned()) {
                            Rectangle2 otherBounds = other.GetBounds(canvasWidth, canvasHeight, measurement);
                            // Each neighbour's box is built the same way as d, so the comparisons
                            // use matching pixel coordinates.
                            Rectangle2 otherRect = new Rectangle2(other.CenterX * canvasWidth - ValueTable.GetDouble(17268) * otherBounds.Width, other.CenterY * canvasHeight - ValueTable.GetDouble(17276) * otherBounds.Height, otherBounds.Width, otherBounds.Height);
                            if ((int)handle == ValueTable.Get(17284)) {
                                // Aligns the moving edge with the neighbour's far edge. For
                                // example, d.Y 40 and otherRect ending at 240 give y 200.
                                if (Math.Abs(d.Y + y - (otherRect.Y + otherRect.Height)) < ValueTable.GetDouble(17288)) {
                                    y = otherRect.Y + otherRect.Height - d.Y;
                                    if (y < minSize) {
                                        y = minSize;
                                    } else {
                                        snapped = ValueTable.Get(17296) != 0;
                                    }
                                }
                            } else if ((int)handle == ValueTable.Get(17300)) {
                                if (Math.Abs(d.X + x - (otherRect.X + otherRect.Width)) < ValueTable.GetDouble(17304)) {
                                    x = otherRect.X + otherRect.Width - d.X;
                                    if (x < minSize) {
                                        x = minSize;
                                    } else {
                                        snapped = ValueTable.Get(17312) != 0;
                                    }
                                }
                            } else if ((int)handle == ValueTable.Get(17316)) {
                                // Aligns the moving edge with the neighbour's near edge, so the
                                // new length spans from otherRect.Y to d's far edge.
                                if (Math.Abs(d.Y + d.Height - y - otherRect.Y) < ValueTable.GetDouble(17320)) {
                                    y = d.Y + d.Height - otherRect.Y;
                                    if (y < minSize) {
                                        y = minSize;
                                    } else {
                                        snapped = ValueTable.Get(17328) != 0;
                                    }
                                }
                            } else if ((int)handle == ValueTable.Get(17332)) {
                                if (Math.Abs(d.X + d.Width - x - otherRect.X) < ValueTable.GetDouble(17336)) {
                                    x = d.X + d.Width - otherRect.X;
                                    if (x < minSize) {
                                        x = minSize;
                                    } else {
                                        snapped = ValueTable.Get(17344) != 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Rebuilds r from t and the possibly snapped length, with the same anchoring as the
            // first pass. A handle that matches none of these tests keeps the earlier r.
            if ((int)handle == ValueTable.Get(17356)) {
                r = new Rectangle2(t.X, t.Y, t.Width, y);
            } else if ((int)handle == ValueTable.Get(17360)) {
                r = new Rectangle2(t.X, t.Y, x, t.Height);
            } else if ((int)handle == ValueTable.Get(17364)) {
                r = new Rectangle2(t.X, t.Y + t.Height - y, t.Width, y);
            } else if ((int)handle == ValueTable.Get(17368)) {
                r = new Rectangle2(t.X + t.Width - x, t.Y, x, t.Height);
            }
            // The center is r's origin plus its width and height divided by table values.
            center = new Point2(r.X + r.Width / ValueTable.GetDouble(17372), r.Y + r.Height / ValueTable.GetDouble(17380));
            t2 = target.BuildTransform(canvasWidth, canvasHeight);
            // Undoes the Y flip, maps the center through the forward transform, then converts to a
            // coordinate measured up from the canvas bottom (canvasHeight minus Y).
            screenCenter = canvasTransform.Transform(new Point(center.X, -center.Y));
            position = new Point2(screenCenter.X, canvasHeight - screenCenter.Y);
            // Results are stored normalized to the canvas. On an 800 by 600 canvas, a position of
            // (400, 150) gives CenterX 0.5 and CenterY 0.25, and r.Width 200 gives
            // WidthScaleFactor 0.25.
            CenterX = position.X / canvasWidth;
            CenterY = position.Y / canvasHeight;
            WidthScaleFactor = r.Width / canvasWidth;
            HeightScaleFactor = r.Height / canvasHeight;
            return snapped;
        }

        /// <summary>
        /// Scales EndImage to cover bounds while keeping its aspect ratio, anchored at the top-left
        /// corner, and the clip cuts off the overflow.
        /// </summary>
        public static void DrawIcon(DrawingContext drawingContext, Rect bounds, double opacity) {
            drawingContext.PushClip(new RectangleGeometry(bounds));
            Rect rect = new Rect();
            // For example, 200 by 100 bounds (ratio 2) against a square image fill the width,
            // giving a 200 by 200 rect whose lower half is clipped. Relatively taller bounds fill
            // the height instead.
            if (bounds.Width / bounds.Height > EndImage.Width / EndImage.Height) {
                double width = bounds.Width;
                double height = width * (EndImage.Height / EndImage.Width);
                rect = new Rect(bounds.X, bounds.Y, width, height);
            } else {
                double height = bounds.Height;
                double width = height * (EndImage.Width / EndImage.Height);
                rect = new Rect(bounds.X, bounds.Y, width, height);
            }
            drawingContext.PushOpacity(opacity);
            drawingContext.DrawImage(EndImage, rect);
            // The two Pops undo the opacity and then the clip, in reverse order of the pushes.
            // Dropping either would leave it applied to later drawing on this context.
            drawingContext.Pop();
            drawingContext.Pop();
        }

        /// <summary>
        /// Hands a new empty dictionary to WriteState along with includeAll and returns
        /// WriteState's result, so each call starts from a fresh dictionary.
        /// </summary>
        public Dictionary<object, object> CreateProperties(bool includeAll) {
            Dictionary < object, object > saveData = new Dictionary<object, object>();
            return WriteState(saveData, includeAll);
        }
    }
}
