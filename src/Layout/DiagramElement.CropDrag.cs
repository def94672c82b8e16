/*
 * Turns a pointer drag on a handle into new crop and view values for an image shown inside a
 * frame. UpdateViewport compares the handle against three groups of configured codes and runs at
 * most one group. The first group is a crop that keeps the width-to-height ratio of
 * sourceState.Viewport. The second is a free crop that moves one corner and clamps it between the
 * image and the frame, and the third moves the frame by the total drag distance. Each group logs a
 * resolved string, builds a rectangle from imageBounds, frameBounds and currentPoint, and writes
 * the result into targetState; the free crop also sets this element's CenterX, CenterY and scale
 * factors through transformSource's transform. A handle outside every group leaves all state
 * unchanged.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Layout
{
    public abstract partial class DiagramElement
    {
        /// <summary>
        /// The first two groups return after writing targetState, and the third runs to the end of
        /// the method. startPoint is read only by the move group; currentPoint drives the other
        /// two. The ratios below divide by widths and heights with no guard, so a zero-height
        /// viewport, frame or drag rectangle yields infinity or NaN under double arithmetic rather
        /// than an exception.
        /// </summary>
        public virtual void UpdateViewport(Point2 startPoint, Point2 previousPoint, Point2 currentPoint, double canvasWidth, double canvasHeight, Measurement measurement, MouseEventArgs mouseArgs, DiagramElement transformSource, Grade handle, Rectangle2 imageBounds, Rectangle2 frameBounds, ImageViewState sourceState, ImageViewState targetState)
        {
            // First group, the ratio-locked crop. cropRect starts as a rectangle built from
            // configured constants, and it keeps that value if none of the inner handle tests
            // below matches, so the final writes then use that default.
            if ((int)handle == Constants.Get(0x4208) || (int)handle == Constants.Get(0x420C) || (int)handle == Constants.Get(0x4210) || (int)handle == Constants.Get(0x4214))
            {
                Logger.Log(StringTable.Resolve(0x5D91));
                Rectangle2 cropRect = new Rectangle2(Constants.GetDouble(0x4218), Constants.GetDouble(0x4220), Constants.GetDouble(0x4228), Constants.GetDouble(0x4230));
                // Each inner branch pins one corner of frameBounds as the anchor and takes the
                // opposite corner of imageBounds. It first builds fittedRect, the smallest
                // rectangle with the viewport's ratio that, grown from the anchor, contains
                // maxRect.
                if ((int)handle == Constants.Get(0x4238))
                {
                    Logger.Log(StringTable.Resolve(0x5DAE));
                    Point2 anchor = new Point2(frameBounds.X, frameBounds.Y);
                    Point2 corner = new Point2(imageBounds.X + imageBounds.Width, imageBounds.Y + imageBounds.Height);
                    // maxRect spans from the frame's (X, Y) corner to the image's (X+Width,
                    // Y+Height) corner.
                    Rectangle2 maxRect = new Rectangle2(anchor.X, anchor.Y, corner.X - anchor.X, corner.Y - anchor.Y);
                    Rectangle2 fittedRect;
                    // Example with a 400x200 viewport, ratio 2. A 100x200 maxRect has ratio 0.5,
                    // below 2, so its height is kept and the width becomes 200*2 = 400. A 400x100
                    // maxRect has ratio 4, so its width is kept and the height becomes 400/2 =
                    // 200. Either way the result covers maxRect.
                    if ((maxRect.Width / maxRect.Height) < (sourceState.Viewport.Width / sourceState.Viewport.Height))
                    {
                        fittedRect = new Rectangle2(anchor.X, anchor.Y, maxRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height), maxRect.Height);
                    }
                    else
                    {
                        fittedRect = new Rectangle2(anchor.X, anchor.Y, maxRect.Width, maxRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                    }
                    // Unless the pointer is past the fitted rectangle's far corner on both axes,
                    // the crop snaps to fittedRect. Dragging inward therefore cannot shrink the
                    // crop below the rectangle that covers the image span.
                    if ((currentPoint.X < fittedRect.X + fittedRect.Width) || (currentPoint.Y < fittedRect.Y + fittedRect.Height))
                    {
                        cropRect = fittedRect;
                    }
                    else
                    {
                        // Past that corner, the pointer defines dragRect from the anchor, and the
                        // branch below keeps whichever side makes the ratio fit inside it. Example
                        // with ratio 2 and a 300x100 drag: 3 is not below 2, so the height of 100
                        // stays and the width becomes 200.
                        Rectangle2 dragRect = new Rectangle2(anchor.X, anchor.Y, currentPoint.X - anchor.X, currentPoint.Y - anchor.Y);
                        if (dragRect.Width / dragRect.Height < sourceState.Viewport.Width / sourceState.Viewport.Height)
                        {
                            cropRect = new Rectangle2(anchor.X, anchor.Y, dragRect.Width, dragRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                        }
                        else
                        {
                            cropRect = new Rectangle2(anchor.X, anchor.Y, dragRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height), dragRect.Height);
                        }
                    }
                }
                else if ((int)handle == Constants.Get(0x423C))
                {
                    Logger.Log(StringTable.Resolve(0x5DCF));
                    // Mirror of the previous branch. The anchor is the frame's (X+Width, Y)
                    // corner, and the image's (X, Y+Height) corner bounds maxRect. Widths are
                    // measured leftward from anchor.X, and rectangles are placed at anchor.X minus
                    // their width.
                    Point2 anchor = new Point2(frameBounds.X + frameBounds.Width, frameBounds.Y);
                    Point2 corner = new Point2(imageBounds.X, imageBounds.Y + imageBounds.Height);
                    Rectangle2 maxRect = new Rectangle2(corner.X, anchor.Y, anchor.X - corner.X, corner.Y - anchor.Y);
                    Rectangle2 fittedRect;
                    if ((maxRect.Width / maxRect.Height) < (sourceState.Viewport.Width / sourceState.Viewport.Height))
                    {
                        double fittedWidth = (maxRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                        fittedRect = new Rectangle2(anchor.X - fittedWidth, anchor.Y, fittedWidth, maxRect.Height);
                    }
                    else
                    {
                        fittedRect = new Rectangle2(maxRect.X, maxRect.Y, maxRect.Width, maxRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                    }
                    // The X test is flipped because the crop grows toward smaller X here. The
                    // pointer must be at or left of fittedRect.X and at or beyond its Y+Height
                    // edge to switch to dragRect.
                    if ((currentPoint.X > fittedRect.X) || (currentPoint.Y < fittedRect.Y + fittedRect.Height))
                    {
                        cropRect = fittedRect;
                    }
                    else
                    {
                        Rectangle2 dragRect = new Rectangle2(currentPoint.X, anchor.Y, anchor.X - currentPoint.X, currentPoint.Y - anchor.Y);
                        if (dragRect.Width / dragRect.Height < sourceState.Viewport.Width / sourceState.Viewport.Height)
                        {
                            cropRect = new Rectangle2(dragRect.X, dragRect.Y, dragRect.Width, dragRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                        }
                        else
                        {
                            double dragWidth = (dragRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                            cropRect = new Rectangle2(anchor.X - dragWidth, dragRect.Y, dragWidth, dragRect.Height);
                        }
                    }
                }
                else if ((int)handle == Constants.Get(0x4240))
                {
                    Logger.Log(StringTable.Resolve(0x5DEE));
                    // The anchor is the frame's (X+Width, Y+Height) corner, and the image's (X, Y)
                    // corner bounds maxRect. Both axes grow toward smaller values, so derived
                    // sizes are subtracted from anchor.X and anchor.Y.
                    Point2 anchor = new Point2(frameBounds.X + frameBounds.Width, frameBounds.Y + frameBounds.Height);
                    Point2 corner = new Point2(imageBounds.X, imageBounds.Y);
                    Rectangle2 maxRect = new Rectangle2(corner.X, corner.Y, anchor.X - corner.X, anchor.Y - corner.Y);
                    Rectangle2 fittedRect;
                    if ((maxRect.Width / maxRect.Height) < (sourceState.Viewport.Width / sourceState.Viewport.Height))
                    {
                        double fittedWidth = (maxRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                        fittedRect = new Rectangle2(anchor.X - fittedWidth, corner.Y, fittedWidth, maxRect.Height);
                    }
                    else
                    {
                        double fittedHeight = (maxRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                        fittedRect = new Rectangle2(maxRect.X, anchor.Y - fittedHeight, maxRect.Width, fittedHeight);
                    }
                    // Switches to dragRect only when the pointer is at or before fittedRect's X
                    // and at or before its Y.
                    if ((currentPoint.X > fittedRect.X) || (currentPoint.Y > fittedRect.Y))
                    {
                        cropRect = fittedRect;
                    }
                    else
                    {
                        Rectangle2 dragRect = new Rectangle2(currentPoint.X, currentPoint.Y, anchor.X - currentPoint.X, anchor.Y - currentPoint.Y);
                        if (dragRect.Width / dragRect.Height < sourceState.Viewport.Width / sourceState.Viewport.Height)
                        {
                            double dragHeight = (dragRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                            cropRect = new Rectangle2(dragRect.X, anchor.Y - dragHeight, dragRect.Width, dragHeight);
                        }
                        else
                        {
                            double dragWidth = (dragRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                            cropRect = new Rectangle2(anchor.X - dragWidth, dragRect.Y, dragWidth, dragRect.Height);
                        }
                    }
                }
                else if ((int)handle == Constants.Get(0x4244))
                {
                    Logger.Log(StringTable.Resolve(0x5E13));
                    // The anchor is the frame's (X, Y+Height) corner, and the image's (X+Width, Y)
                    // corner bounds maxRect. Widths grow from anchor.X, and heights are subtracted
                    // from anchor.Y.
                    Point2 anchor = new Point2(frameBounds.X, frameBounds.Y + frameBounds.Height);
                    Point2 corner = new Point2(imageBounds.X + imageBounds.Width, imageBounds.Y);
                    Rectangle2 maxRect = new Rectangle2(anchor.X, corner.Y, corner.X - anchor.X, anchor.Y - corner.Y);
                    Rectangle2 fittedRect;
                    if ((maxRect.Width / maxRect.Height) < (sourceState.Viewport.Width / sourceState.Viewport.Height))
                    {
                        double fittedWidth = (maxRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                        fittedRect = new Rectangle2(anchor.X, maxRect.Y, fittedWidth, maxRect.Height);
                    }
                    else
                    {
                        double fittedHeight = (maxRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                        fittedRect = new Rectangle2(anchor.X, anchor.Y - fittedHeight, maxRect.Width, fittedHeight);
                    }
                    // Switches to dragRect only when the pointer is at or beyond the fitted
                    // rectangle's X+Width edge and at or above its Y.
                    if ((currentPoint.X < fittedRect.X + fittedRect.Width) || (currentPoint.Y > fittedRect.Y))
                    {
                        cropRect = fittedRect;
                    }
                    else
                    {
                        Rectangle2 dragRect = new Rectangle2(anchor.X, currentPoint.Y, currentPoint.X - anchor.X, anchor.Y - currentPoint.Y);
                        if (dragRect.Width / dragRect.Height < sourceState.Viewport.Width / sourceState.Viewport.Height)
                        {
                            double dragHeight = (dragRect.Width * (sourceState.Viewport.Height / sourceState.Viewport.Width));
                            cropRect = new Rectangle2(dragRect.X, anchor.Y - dragHeight, dragRect.Width, dragHeight);
                        }
                        else
                        {
                            double dragWidth = (dragRect.Height * (sourceState.Viewport.Width / sourceState.Viewport.Height));
                            cropRect = new Rectangle2(dragRect.X, dragRect.Y, dragWidth, dragRect.Height);
                        }
                    }
                }
                // Expresses the image in units of the crop rectangle. Example: imageBounds at X 0
                // with width 200 and cropRect at X 50 with width 100 give Width 2 and OffsetX
                // (0-50)/100 = -0.5. Height and OffsetY follow the same rule on Y.
                targetState.Width = imageBounds.Width / cropRect.Width;
                targetState.Height = imageBounds.Height / cropRect.Height;
                targetState.OffsetX = (imageBounds.X - cropRect.X) / cropRect.Width;
                targetState.OffsetY = (imageBounds.Y - cropRect.Y) / cropRect.Height;
                return;
            }
            // Second group, the crop without a ratio lock. The inner branch moves one corner of
            // cropRect to the clamped pointer while the opposite corner stays pinned at an
            // imageBounds corner. As above, cropRect keeps its constant-built default if no inner
            // test matches.
            if ((int)handle == Constants.Get(0x4248) || (int)handle == Constants.Get(0x424C) || (int)handle == Constants.Get(0x4250) || (int)handle == Constants.Get(0x4254))
            {
                Logger.Log(StringTable.Resolve(0x5E3A));
                Rectangle2 cropRect = new Rectangle2(Constants.GetDouble(0x4258), Constants.GetDouble(0x4260), Constants.GetDouble(0x4268), Constants.GetDouble(0x4270));
                // margin is the least distance the moving edge keeps from the pinned image edge.
                // When that limit would lie beyond the frame edge, the frame edge wins.
                double margin = Constants.GetDouble(0x4278);
                Point2 center;
                Transform transform;
                Point value;
                Point2 mapped;
                if ((int)handle == Constants.Get(0x4280))
                {
                    Logger.Log(StringTable.Resolve(0x5E53));
                    double right;
                    // The right edge is clamped in order. Past the frame's right edge, it sticks
                    // to that edge. At or left of imageBounds.X + margin, it sticks to that value,
                    // or to the frame edge if the value lies beyond it. Otherwise it follows the
                    // pointer. Example with image X 0, margin 10 and frame right 300: pointer X 5
                    // gives 10, 150 gives 150, and 350 gives 300.
                    if (currentPoint.X > (frameBounds.X + frameBounds.Width))
                    {
                        right = frameBounds.X + frameBounds.Width;
                    }
                    else if (currentPoint.X <= (imageBounds.X + margin))
                    {
                        if ((imageBounds.X + margin) > (frameBounds.X + frameBounds.Width))
                        {
                            right = frameBounds.X + frameBounds.Width;
                        }
                        else
                        {
                            right = imageBounds.X + margin;
                        }
                    }
                    else
                    {
                        right = currentPoint.X;
                    }
                    // The bottom follows the same three-step clamp on Y, with imageBounds.Y +
                    // margin as the floor and the frame's Y+Height as the ceiling.
                    double bottom;
                    if (currentPoint.Y > (frameBounds.Y + frameBounds.Height))
                    {
                        bottom = frameBounds.Y + frameBounds.Height;
                    }
                    else if (currentPoint.Y <= (imageBounds.Y + margin))
                    {
                        if ((imageBounds.Y + margin) > (frameBounds.Y + frameBounds.Height))
                        {
                            bottom = frameBounds.Y + frameBounds.Height;
                        }
                        else
                        {
                            bottom = imageBounds.Y + margin;
                        }
                    }
                    else
                    {
                        bottom = currentPoint.Y;
                    }
                    // The image's (X, Y) corner stays fixed, and the width and height run to the
                    // clamped edges.
                    cropRect = new Rectangle2(imageBounds.X, imageBounds.Y, right - imageBounds.X, bottom - imageBounds.Y);
                }
                else if ((int)handle == Constants.Get(0x4284))
                {
                    Logger.Log(StringTable.Resolve(0x5E7C));
                    // Mirror of the right-edge clamp. The left edge cannot go below frameBounds.X,
                    // and it cannot come within margin of the image's right edge unless that limit
                    // is itself below frameBounds.X.
                    double left;
                    if (currentPoint.X < frameBounds.X)
                    {
                        left = frameBounds.X;
                    }
                    else if (currentPoint.X >= (imageBounds.X + imageBounds.Width - margin))
                    {
                        if (imageBounds.X + imageBounds.Width - margin < frameBounds.X)
                        {
                            left = frameBounds.X;
                        }
                        else
                        {
                            left = imageBounds.X + imageBounds.Width - margin;
                        }
                    }
                    else
                    {
                        left = currentPoint.X;
                    }
                    // The top uses the same clamp on Y, between frameBounds.Y and the image's
                    // bottom minus margin.
                    double top;
                    if (currentPoint.Y < frameBounds.Y)
                    {
                        top = frameBounds.Y;
                    }
                    else if (currentPoint.Y >= (imageBounds.Y + imageBounds.Height - margin))
                    {
                        if (imageBounds.Y + imageBounds.Height - margin < frameBounds.Y)
                        {
                            top = frameBounds.Y;
                        }
                        else
                        {
                            top = imageBounds.Y + imageBounds.Height - margin;
                        }
                    }
                    else
                    {
                        top = currentPoint.Y;
                    }
                    // The image's (X+Width, Y+Height) corner stays fixed, and the rectangle runs
                    // from the clamped left and top to it.
                    cropRect = new Rectangle2(left, top, imageBounds.X + imageBounds.Width - left, imageBounds.Y + imageBounds.Height - top);
                }
                else if ((int)handle == Constants.Get(0x4288))
                {
                    // Combines the two clamps: the left edge works as in the previous branch and
                    // the bottom as in the first. The image's right edge and its Y edge stay
                    // pinned.
                    Logger.Log(StringTable.Resolve(0x5EA9));
                    double left;
                    if (currentPoint.X < frameBounds.X)
                    {
                        left = frameBounds.X;
                    }
                    else if (currentPoint.X >= (imageBounds.X + imageBounds.Width - margin))
                    {
                        if (imageBounds.X + imageBounds.Width - margin < frameBounds.X)
                        {
                            left = frameBounds.X;
                        }
                        else
                        {
                            left = imageBounds.X + imageBounds.Width - margin;
                        }
                    }
                    else
                    {
                        left = currentPoint.X;
                    }
                    double bottom;
                    if (currentPoint.Y > (frameBounds.Y + frameBounds.Height))
                    {
                        bottom = frameBounds.Y + frameBounds.Height;
                    }
                    else if (currentPoint.Y <= (imageBounds.Y + margin))
                    {
                        if ((imageBounds.Y + margin) > (frameBounds.Y + frameBounds.Height))
                        {
                            bottom = frameBounds.Y + frameBounds.Height;
                        }
                        else
                        {
                            bottom = imageBounds.Y + margin;
                        }
                    }
                    else
                    {
                        bottom = currentPoint.Y;
                    }
                    cropRect = new Rectangle2(left, imageBounds.Y, imageBounds.X + imageBounds.Width - left, bottom - imageBounds.Y);
                }
                else if ((int)handle == Constants.Get(0x428C))
                {
                    // Uses the right-edge clamp of the first branch and the top clamp of the
                    // second, while the image's X edge and its Y+Height edge stay pinned.
                    Logger.Log(StringTable.Resolve(0x5ED0));
                    double right;
                    if (currentPoint.X > (frameBounds.X + frameBounds.Width))
                    {
                        right = frameBounds.X + frameBounds.Width;
                    }
                    else if (currentPoint.X <= (imageBounds.X + margin))
                    {
                        if ((imageBounds.X + margin) > (frameBounds.X + frameBounds.Width))
                        {
                            right = frameBounds.X + frameBounds.Width;
                        }
                        else
                        {
                            right = imageBounds.X + margin;
                        }
                    }
                    else
                    {
                        right = currentPoint.X;
                    }
                    double top;
                    if (currentPoint.Y < frameBounds.Y)
                    {
                        top = frameBounds.Y;
                    }
                    else if (currentPoint.Y >= (imageBounds.Y + imageBounds.Height - margin))
                    {
                        if (imageBounds.Y + imageBounds.Height - margin < frameBounds.Y)
                        {
                            top = frameBounds.Y;
                        }
                        else
                        {
                            top = imageBounds.Y + imageBounds.Height - margin;
                        }
                    }
                    else
                    {
                        top = currentPoint.Y;
                    }
                    cropRect = new Rectangle2(imageBounds.X, top, right - imageBounds.X, (imageBounds.Y + imageBounds.Height) - top);
                }
                // The crop's center divides width and height by configured constants. Its Y is
                // negated before the transform, and the Y read back is subtracted from
                // canvasHeight, so these two flips must stay paired.
                center = new Point2(cropRect.X + ((cropRect.Width / Constants.GetDouble(0x4290))), cropRect.Y + ((cropRect.Height / Constants.GetDouble(0x4298))));
                // The transform comes from transformSource for the current canvas size, so the
                // mapped center depends on that element and on canvasWidth and canvasHeight.
                transform = transformSource.BuildTransform(canvasWidth, canvasHeight);
                value = PointTransformer.Apply(transform, new Point(center.X, -center.Y));
                mapped = new Point2(InstanceHolder094.Invoke(ref value), canvasHeight - PointYReader.Invoke(ref value));
                // CenterX and CenterY become fractions of the canvas size, and the scale factors
                // are the crop's size over the canvas size. Example: a crop 150 wide on a 600-wide
                // canvas gives 0.25.
                CenterX = mapped.X / canvasWidth;
                CenterY = mapped.Y / canvasHeight;
                WidthScaleFactor = cropRect.Width / canvasWidth;
                HeightScaleFactor = cropRect.Height / canvasHeight;
                // Unlike the ratio-locked group, targetState here holds the crop relative to the
                // frame. Example: a frame at X 0 with width 400 and a crop at X 100 with width 200
                // give Width 0.5 and OffsetX 0.25.
                targetState.Width = cropRect.Width / frameBounds.Width;
                targetState.Height = cropRect.Height / frameBounds.Height;
                targetState.OffsetX = (cropRect.X - frameBounds.X) / frameBounds.Width;
                targetState.OffsetY = (cropRect.Y - frameBounds.Y) / frameBounds.Height;
                return;
            }
            // Third group, which moves the frame by the total distance from startPoint rather than
            // by the step since the previous event. Repeated calls during one drag therefore do
            // not accumulate.
            if ((int)handle == Constants.Get(0x42A0))
            {
                Logger.Log(StringTable.Resolve(0x5EFF));
                double deltaX = currentPoint.X - startPoint.X;
                double deltaY = currentPoint.Y - startPoint.Y;
                double newX;
                // The frame's X edge may not move right of the image's X edge, and its far edge
                // may not move left of the image's far edge. Example with image X 100, width 200,
                // and frame X 50, width 300: a delta of +80 gives 130, which is clamped to 100. A
                // delta of -80 gives a far edge of 270, below 300, so X becomes 0. When the frame
                // is narrower than the image, both limits can fail at once, and the first test
                // wins.
                if (deltaX + frameBounds.X > imageBounds.X)
                {
                    newX = imageBounds.X;
                }
                else if (deltaX + frameBounds.X + frameBounds.Width < imageBounds.X + imageBounds.Width)
                {
                    newX = imageBounds.X + imageBounds.Width - frameBounds.Width;
                }
                else
                {
                    newX = deltaX + frameBounds.X;
                }
                double newY;
                // The same clamp applies on the Y axis, using Y and Y+Height.
                if (deltaY + frameBounds.Y > imageBounds.Y)
                {
                    newY = imageBounds.Y;
                }
                else if (deltaY + frameBounds.Y + frameBounds.Height < imageBounds.Y + imageBounds.Height)
                {
                    newY = imageBounds.Y + imageBounds.Height - frameBounds.Height;
                }
                else
                {
                    newY = deltaY + frameBounds.Y;
                }
                // The moved frame keeps its size. targetState uses the same image-over-crop units
                // as the ratio-locked group, with movedRect in place of cropRect.
                Rectangle2 movedRect = new Rectangle2(newX, newY, frameBounds.Width, frameBounds.Height);
                targetState.Width = imageBounds.Width / movedRect.Width;
                targetState.Height = imageBounds.Height / movedRect.Height;
                targetState.OffsetX = (imageBounds.X - movedRect.X) / movedRect.Width;
                targetState.OffsetY = (imageBounds.Y - movedRect.Y) / movedRect.Height;
            }
        }
    }
}
