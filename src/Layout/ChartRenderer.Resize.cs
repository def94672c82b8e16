/*
 * Turns a drag on one corner handle into a new size and centre for the item being edited, and
 * keeps the item's original width-to-height ratio. ResizeByDrag maps the pointer into activeNode's
 * local frame through the inverse of its transform. There it picks a fixed corner from alignment,
 * grows the box away from that corner, and maps the new centre back out through the same
 * transform. When ActiveItem reports IsAligned and allowSnap is set, the box is tested against the
 * canvas edges and then against other aligned items, and it may be resized again so one side lands
 * on the matched line. The result is written to ActiveItem as fractions of the canvas size, and
 * ResizeSnapped is updated whenever a snap is taken.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// activeNode supplies the transform, the bounds before the resize and, for text, the
        /// starting font size. ActiveItem is the object that receives the results. The method reads
        /// from the first and writes to the second, so they are handled as separate inputs.
        /// </summary>
        public void ResizeByDrag(
                Point2 startPoint,
                Point2 previousPoint,
                Point2 currentPoint,
                double canvasWidth, double canvasHeight,
                Measurement measurement,
                MouseEventArgs e,
                DiagramElement activeNode,
                Grade alignment,
                Boolean allowSnap)
        {
            // One transform instance is used both for the inverse mapping in and the forward
            // mapping out, so the round trip stays consistent for a single call.
            Transform transform = activeNode.BuildTransform(canvasWidth, canvasHeight);
            // ToScreenPoint puts currentPoint into screen coordinates. The inverse transform then
            // moves it into the frame where originalBounds is an axis-aligned rectangle, so plain
            // X and Y differences below measure the drag.
            Point screenPoint = PointTransformer.Apply(ListSlot.Invert(transform), DiagramElement.ToScreenPoint(currentPoint, canvasWidth, canvasHeight));
            // Y is negated here. The local frame compared with originalBounds therefore has Y
            // flipped relative to the screen point, and the centre is negated back before it
            // leaves that frame.
            currentPoint = new Point2(InstanceHolder094.GetX(ref screenPoint), -PointYReader.GetY(ref screenPoint));
            // The Width/Height ratio of originalBounds is the aspect ratio that every resize
            // branch and every snap branch below preserves.
            Rectangle2 originalBounds = activeNode.GetBounds(canvasWidth, canvasHeight, measurement);
            // If alignment matches none of the four branches, this default rectangle is what gets
            // stored on ActiveItem.
            Rectangle2 newBounds = new Rectangle2(Constants.GetDouble(20264),
                           Constants.GetDouble(20272), Constants.GetDouble(20280), Constants.GetDouble(20288));
            // minSize is a floor for both pointer distances. Dragging across the anchor therefore
            // yields a small box rather than a negative size.
            double minSize = Constants.GetDouble(20296);
            // The four branches differ only in which corner of originalBounds stays fixed and in
            // the sign of each distance. Each distance is measured from the anchor toward the side
            // being dragged.
            if ((int)alignment == Constants.Get(20304))
            {
                // The anchor is the corner at the larger X and at originalBounds.Y. Width grows as
                // the pointer moves to smaller X, and height grows as it moves to larger Y.
                Point2 anchor =
                    new Point2(originalBounds.X + originalBounds.Width, originalBounds.Y);
                double deltaX = anchor.X - currentPoint.X;
                if (deltaX < minSize)
                    deltaX = minSize;
                double deltaY = -anchor.Y + currentPoint.Y;
                if (deltaY < minSize)
                    deltaY = minSize;
                double newWidth, newHeight;
                // Whichever axis is relatively shorter limits the size. For an original box of 100
                // by 50 (ratio 2) with deltaX 80 and deltaY 60, 1.33 is not above 2, so width is
                // 80 and height is 40. With deltaX 150 and deltaY 50, 3 is above 2, so height is
                // 50 and width is 100.
                if (deltaX / deltaY > originalBounds.Width / originalBounds.Height)
                {
                    newHeight = deltaY;
                    newWidth = newHeight * (originalBounds.Width / originalBounds.Height);
                }
                else
                {
                    newWidth = deltaX;
                    newHeight = newWidth * (originalBounds.Height / originalBounds.Width);
                }
                // X is moved left by newWidth so the right side stays on anchor.X.
                newBounds = new Rectangle2(anchor.X - newWidth,
                                               anchor.Y, newWidth, newHeight);
            }
            else if ((int)alignment == Constants.Get(20308))
            {
                // The anchor is the corner at originalBounds.X and the larger Y. The box grows
                // toward larger X and smaller Y.
                Point2 anchor =
                    new Point2(originalBounds.X, originalBounds.Y + originalBounds.Height);
                double deltaX = -anchor.X + currentPoint.X;
                if (deltaX < minSize)
                    deltaX = minSize;
                double deltaY = anchor.Y - currentPoint.Y;
                if (deltaY < minSize)
                    deltaY = minSize;
                double newHeight, newWidth;
                if (deltaX / deltaY > originalBounds.Width / originalBounds.Height)
                {
                    newHeight = deltaY;
                    newWidth = newHeight * (originalBounds.Width / originalBounds.Height);
                }
                else
                {
                    newWidth = deltaX;
                    newHeight = newWidth * (originalBounds.Height / originalBounds.Width);
                }
                // Y is moved down by newHeight so the far side stays on anchor.Y.
                newBounds = new Rectangle2(anchor.X,
                                               anchor.Y - newHeight, newWidth, newHeight);
            }
            else if ((int)alignment == Constants.Get(20312))
            {
                // The anchor is the origin corner of the box. Both sizes grow toward larger
                // coordinates, so the new rectangle starts at the anchor unchanged.
                Point2 anchor =
                    new Point2(originalBounds.X, originalBounds.Y);
                double deltaX = -anchor.X + currentPoint.X;
                if (deltaX < minSize)
                    deltaX = minSize;
                double deltaY = -anchor.Y + currentPoint.Y;
                if (deltaY < minSize)
                    deltaY = minSize;
                double newWidth, newHeight;
                if (deltaX / deltaY > originalBounds.Width / originalBounds.Height)
                {
                    newHeight = deltaY;
                    newWidth = newHeight * (originalBounds.Width / originalBounds.Height);
                }
                else
                {
                    newWidth = deltaX;
                    newHeight = newWidth * (originalBounds.Height / originalBounds.Width);
                }
                newBounds = new Rectangle2(anchor.X, anchor.Y, newWidth, newHeight);
            }
            else if ((int)alignment == Constants.Get(20316))
            {
                // The anchor is the corner at the larger X and larger Y. Both distances are
                // measured toward smaller values, so X and Y are both moved back by the new size.
                Point2 anchor =
                    new Point2(originalBounds.X + originalBounds.Width, originalBounds.Y + originalBounds.Height);
                double deltaX = anchor.X - currentPoint.X;
                if (deltaX < minSize)
                    deltaX = minSize;
                double deltaY = anchor.Y - currentPoint.Y;
                if (deltaY < minSize)
                    deltaY = minSize;
                double newWidth, newHeight;
                if (deltaX / deltaY > originalBounds.Width / originalBounds.Height)
                {
                    newHeight = deltaY;
                    newWidth = newHeight * (originalBounds.Width / originalBounds.Height);
                }
                else
                {
                    newWidth = deltaX;
                    newHeight = newWidth * (originalBounds.Height / originalBounds.Width);
                }
                newBounds = new Rectangle2(anchor.X - newWidth,
                                                anchor.Y - newHeight, newWidth, newHeight);
            }
            // This is the centre of the new box in the local frame. The divisors come from
            // Constants.
            Point2 center = new Point2(newBounds.X +
                           newBounds.Width / Constants.GetDouble(20320), newBounds.Y
                           + newBounds.Height / Constants.GetDouble(20328));
            // The point is mapped back out through the same transform, with Y negated again and
            // then taken from canvasHeight, so the stored position is in the same frame that
            // CenterY is read back in.
            Point transformedCenter = PointTransformer.Apply(transform, new Point(center.X,
                                                           -center.Y));
            Point2 position = new Point2(InstanceHolder094.GetX(ref transformedCenter),
                canvasHeight - PointYReader.GetY(ref transformedCenter));
            // Snapping happens only when both conditions hold. Each snap flag and edge value
            // starts from Constants, and a match sets one flag plus the coordinate the final
            // resize step stretches to.
            if (ActiveItem.IsAligned() && allowSnap)
            {
                bool snapLeft = Constants.Get(20336) != 0; double leftEdge = Constants.GetDouble(20340);
                bool snapRight = Constants.Get(20348) != 0; double rightEdge = Constants.GetDouble(20352);
                bool snapBottom = Constants.Get(20360) != 0; double topEdge = Constants.GetDouble(20364);
                bool snapTop = Constants.Get(20372) != 0; double bottomEdge = Constants.GetDouble(20376);
                // The candidate rectangle is rebuilt around position in canvas coordinates with
                // the size of newBounds. Other items' rectangles are built the same way below, so
                // their edges can be compared directly.
                Rectangle2 candidate = new Rectangle2(position.X - Constants.GetDouble(20384) * newBounds.Width,
                                         position.Y - Constants.GetDouble(20392) * newBounds.Height, newBounds.Width,
                                         newBounds.Height);
                bool snapped = false;
                // Canvas edges are tested in a fixed order: the X origin, canvasWidth, the Y
                // origin, then canvasHeight. Every later test requires !snapped, so at most one
                // canvas edge is taken, and only when alignment equals one of the two values
                // listed for that edge.
                if (SingletonHolder062.Abs(candidate.X - Constants.GetDouble(20400)) < Constants.GetDouble(20408))
                {
                    if ((int)alignment == Constants.Get(20416) || (int)alignment == Constants.Get(20420))
                    {
                        snapLeft = Constants.Get(20424) != 0; leftEdge = Constants.GetDouble(20428);
                        // ResizeSnapped is set whenever any snap is taken, whether to the canvas or to
                        // an item.
                        ResizeSnapped = Constants.Get(20436) != 0;
                        snapped = true;
                    }
                }
                // The right side of the candidate is compared with canvasWidth, and rightEdge
                // becomes canvasWidth on a match.
                if (!snapped && SingletonHolder062.Abs(candidate.X +
                      candidate.Width - canvasWidth) < Constants.GetDouble(20440))
                {
                    if ((int)alignment == Constants.Get(20448) || (int)alignment == Constants.Get(20452))
                    {
                        snapRight = Constants.Get(20456) != 0;
                        rightEdge = canvasWidth;
                        ResizeSnapped = Constants.Get(20460) != 0;
                        snapped = true;
                    }
                }
                if (!snapped && SingletonHolder062.Abs(candidate.Y - Constants.GetDouble(20464)) < Constants.GetDouble(20472))
                {
                    if ((int)alignment == Constants.Get(20480) || (int)alignment == Constants.Get(20484))
                    {
                        snapTop = Constants.Get(20488) != 0;
                        topEdge = Constants.GetDouble(20492);
                        ResizeSnapped = Constants.Get(20500) != 0;
                        snapped = true;
                    }
                }
                // The far Y side of the candidate is compared with canvasHeight, and bottomEdge
                // becomes canvasHeight on a match.
                if (!snapped && SingletonHolder062.Abs(candidate.Y +
                      candidate.Height - canvasHeight) < Constants.GetDouble(20504))
                {
                    if ((int)alignment == Constants.Get(20512) || (int)alignment == Constants.Get(20516))
                    {
                        snapBottom = Constants.Get(20520) != 0;
                        bottomEdge = canvasHeight;
                        ResizeSnapped = Constants.Get(20524) != 0;
                        snapped = true;
                    }
                }
                double resizedWidth; double resizedHeight;
                // Other items are consulted only when no canvas edge was taken.
                if (!snapped)
                {
                    // The selected index is skipped in the loop so the item being resized never
                    // snaps to its own edges.
                    int selectedIndex = SelectionIndex.GetIndex(SelectedIds);
                    // The start, stop and step of the loop come from Constants. When several items
                    // match the same edge, a later iteration overwrites the edge value, so the
                    // last match in loop order wins.
                    for (int index = Heading.GetCount(Items) - Constants.Get(20528); index >= Constants.Get(20648); index -= Constants.Get(20644))
                    {
                        if (index != selectedIndex)
                        {
                            DiagramElement element = SharedSingleton91.GetAt(Items, index);
                            if (element.IsAligned())
                            {
                                Rectangle2 elementBounds = element.GetBounds(canvasWidth, canvasHeight, measurement);
                                // This rectangle is built from the element's stored normalized
                                // centre and its bounds size, not from its transform, in the same
                                // canvas convention as candidate.
                                Rectangle2 elementRect = new Rectangle2(element.CenterX * canvasWidth -
                                                 Constants.GetDouble(20532) * elementBounds.Width, element.CenterY * canvasHeight - Constants.GetDouble(20540) *
                                                 elementBounds.Height, elementBounds.Width, elementBounds.Height);
                                if (SingletonHolder062.Abs(candidate.X - elementRect.X) < Constants.GetDouble(20548))
                                {
                                    if ((int)alignment == Constants.Get(20556) || (int)alignment == Constants.Get(20560))
                                    {
                                        snapLeft = Constants.Get(20564) != 0; leftEdge = elementRect.X;
                                        ResizeSnapped = Constants.Get(20568) != 0;
                                        // Once one edge of an element matches, the element's
                                        // remaining edges are skipped. Other elements are still
                                        // tested.
                                        continue;
                                    }
                                }
                                if (SingletonHolder062.Abs(candidate.X +
                                      candidate.Width - (elementRect.X + elementRect.Width)) < Constants.GetDouble(20572))
                                {
                                    if ((int)alignment == Constants.Get(20580) || (int)alignment == Constants.Get(20584))
                                    {
                                        snapRight = Constants.Get(20588) != 0;
                                        rightEdge = elementRect.X + elementRect.Width;
                                        ResizeSnapped = Constants.Get(20592) != 0;
                                        continue;
                                    }
                                }
                                if (SingletonHolder062.Abs(candidate.Y - elementRect.Y) < Constants.GetDouble(20596))
                                {
                                    if ((int)alignment == Constants.Get(20604) || (int)alignment == Constants.Get(20608))
                                    {
                                        snapTop = Constants.Get(20612) != 0;
                                        topEdge = elementRect.Y;
                                        ResizeSnapped = Constants.Get(20616) != 0;
                                        continue;
                                    }
                                }
                                if (SingletonHolder062.Abs(candidate.Y +
                                        candidate.Height - (elementRect.Y + elementRect.Height)) < Constants.GetDouble(20620))
                                {
                                    // This is the last test for the element, so no continue is
                                    // needed after it.
                                    if ((int)alignment == Constants.Get(20628) || (int)alignment == Constants.Get(20632))
                                    {
                                        snapBottom = Constants.Get(20636) != 0;
                                        bottomEdge = elementRect.Y + elementRect.Height;
                                        ResizeSnapped = Constants.Get(20640) != 0;
                                    }
                                }
                            }
                        }
                    }
                }
                // These defaults stay in place when none of the alignment and flag pairs below
                // matches. In that case newBounds and position keep their transformed values.
                resizedWidth = Constants.GetDouble(20652);
                resizedHeight = Constants.GetDouble(20660);
                // Each branch pairs one alignment value with one snap flag, and the first match
                // wins. It sets one dimension so the box reaches the snapped edge, derives the
                // other from the original ratio, and keeps the opposite side of candidate fixed.
                // For example, with candidate X 40 and Width 100, leftEdge 30 and an original box
                // of 100 by 50, the width becomes 110, the height 55, and the box starts at X 30.
                if ((int)alignment == Constants.Get(20668) && snapLeft)
                {
                    resizedWidth = candidate.X + candidate.Width - leftEdge;
                    resizedHeight = resizedWidth * (originalBounds.Height / originalBounds.Width);
                    newBounds = new Rectangle2(leftEdge, candidate.Y, resizedWidth, resizedHeight);
                    // In the snapped path, position is the centre of newBounds taken directly in
                    // canvas coordinates, with no second trip through the transform.
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20672), newBounds.Y + newBounds.Height / Constants.GetDouble(20680));
                }
                else if ((int)alignment == Constants.Get(20688) && snapBottom)
                {
                    resizedHeight = bottomEdge - candidate.Y;
                    resizedWidth = resizedHeight * (originalBounds.Width / originalBounds.Height);
                    // The right side of candidate stays fixed, so X is the old right side minus
                    // resizedWidth.
                    newBounds = new Rectangle2(candidate.X + candidate.Width - resizedWidth, candidate.Y, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20692), newBounds.Y + newBounds.Height / Constants.GetDouble(20700));
                }
                else if ((int)alignment == Constants.Get(20708) && snapBottom)
                {
                    resizedHeight = bottomEdge - candidate.Y;
                    resizedWidth = resizedHeight * (originalBounds.Width / originalBounds.Height);
                    newBounds = new Rectangle2(candidate.X, candidate.Y, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20712), newBounds.Y + newBounds.Height / Constants.GetDouble(20720));
                }
                else if ((int)alignment == Constants.Get(20728) && snapRight)
                {
                    resizedWidth = rightEdge - candidate.X;
                    resizedHeight = resizedWidth * (originalBounds.Height / originalBounds.Width);
                    newBounds = new Rectangle2(candidate.X, candidate.Y, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20732), newBounds.Y + newBounds.Height / Constants.GetDouble(20740));
                }
                else if ((int)alignment == Constants.Get(20748) && snapLeft)
                {
                    resizedWidth = candidate.X + candidate.Width - leftEdge;
                    resizedHeight = resizedWidth * (originalBounds.Height / originalBounds.Width);
                    // Both X and Y are moved back by the new size, so the corner at candidate's
                    // far X and far Y stays fixed.
                    newBounds = new Rectangle2(candidate.X + candidate.Width - resizedWidth, candidate.Y + candidate.Height - resizedHeight, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20752), newBounds.Y + newBounds.Height / Constants.GetDouble(20760));
                }
                else if ((int)alignment == Constants.Get(20768) && snapTop)
                {
                    resizedHeight = candidate.Y + candidate.Height - topEdge;
                    resizedWidth = resizedHeight * (originalBounds.Width / originalBounds.Height);
                    // The box is stretched so its near Y side reaches topEdge. The corner at
                    // candidate's far X and far Y stays fixed.
                    newBounds = new Rectangle2(candidate.X + candidate.Width - resizedWidth, candidate.Y + candidate.Height - resizedHeight, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20772), newBounds.Y + newBounds.Height / Constants.GetDouble(20780));
                }
                else if ((int)alignment == Constants.Get(20788) && snapTop)
                {
                    resizedHeight = candidate.Y + candidate.Height - topEdge;
                    resizedWidth = resizedHeight * (originalBounds.Width / originalBounds.Height);
                    // X stays on candidate.X while the far Y side stays fixed and the near Y side
                    // moves to topEdge.
                    newBounds = new Rectangle2(candidate.X, candidate.Y + candidate.Height - resizedHeight, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20792), newBounds.Y + newBounds.Height / Constants.GetDouble(20800));
                }
                else if ((int)alignment == Constants.Get(20808) && snapRight)
                {
                    resizedWidth = rightEdge - candidate.X;
                    resizedHeight = resizedWidth * (originalBounds.Height / originalBounds.Width);
                    // The far Y side stays fixed while width stretches to rightEdge, so Y is moved
                    // back by resizedHeight.
                    newBounds = new Rectangle2(candidate.X, candidate.Y + candidate.Height - resizedHeight, resizedWidth, resizedHeight);
                    position = new Point2(newBounds.X +
                                 newBounds.Width / Constants.GetDouble(20812), newBounds.Y + newBounds.Height / Constants.GetDouble(20820));
                }
            }
            // The centre is stored as a fraction of the canvas. For example, X 300 on a canvas 600
            // wide gives 0.5.
            ActiveItem.CenterX = position.X / canvasWidth;
            ActiveItem.CenterY = position.Y / canvasHeight;
            // The sizes are stored as fractions of the canvas size, and the font scaling below
            // divides by them.
            ActiveItem.WidthScaleFactor = newBounds.Width / canvasWidth;
            ActiveItem.HeightScaleFactor = newBounds.Height / canvasHeight;
            // The font is scaled by the growth in width scale relative to activeNode. For example,
            // a font of 12 on activeNode with width scale 0.2 becomes 18 when the new scale is
            // 0.3. The cast of activeNode throws InvalidCastException if that object is not a
            // TextAnnotation.
            if ((int)ActiveItem.Kind == Constants.Get(20828))
            {
                ((TextAnnotation)ActiveItem).FontSize =
                    ((TextAnnotation)activeNode).FontSize *
                    (ActiveItem.WidthScaleFactor / activeNode.WidthScaleFactor);
            }
        }
    }
}
