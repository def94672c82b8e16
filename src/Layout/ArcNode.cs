/*
 * Draws a bitmap inside the element's rectangle and hit-tests the markers used to reposition it.
 * Its ImageViewState holds the image and view settings. Clone, CopyStateTo, WriteState and
 * ReadState carry that state along with the base element's state. ResolveTarget and Render share
 * one geometry: the bounds rectangle flipped into a Y-down space and the full image rectangle
 * derived from it and the state, both under the element's transform. OnCropDrag maps pointer
 * points into the source element's local space and passes them to UpdateViewport, which writes the
 * result into this element's State.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;

namespace Layout
{
    internal class ArcNode : DiagramElement
    {

        /// <summary>
        /// Image and view settings for this element; ReadState replaces the instance, while
        /// CopyStateTo fills the destination's existing instance through CopyTo.
        /// </summary>
        public ImageViewState State;

        /// <summary>
        /// Creating the state here keeps State non-null, which CopyStateTo relies on when it writes
        /// into a destination's State.
        /// </summary>
        public ArcNode() : base()
        {
            this.State = new ImageViewState();
        }

        public override bool IsCircular
        {
            get { return true; }
        }

        public override Alignment Kind
        {
            get { return (Alignment)Constants.Get(22652); }
        }

        public override string Describe()
        {
            return StringTable.Resolve(27430);
        }

        /// <summary>
        /// The new element already has its own State from the constructor, so CopyStateTo fills
        /// that instance instead of assigning this one.
        /// </summary>
        public override DiagramElement Clone()
        {
            ArcNode settings = new ArcNode();
            CopyStateTo(settings);
            return settings;
        }

        /// <summary>
        /// dest must be an ArcNode; the cast throws InvalidCastException for any other element
        /// type.
        /// </summary>
        public override void CopyStateTo(DiagramElement dest)
        {
            base.CopyStateTo(dest);
            this.State.CopyTo(((ArcNode)dest).State);
        }

        /// <summary>
        /// Maps the point into local space with the inverse element transform, then tests the
        /// markers for the current drag kind. The first containing marker whose index matches a
        /// listed value gives the Grade; otherwise the fallback at the end is returned.
        /// </summary>
        public override Grade ResolveTarget(Point2 point, double width, double height, Measurement measurement, DragKind dragKind)
        {
            Transform transform = BuildTransform(width, height);
            Point localPoint = transform.Inverse.Transform(ToScreenPoint(point, width, height));
            Rectangle2 bounds = GetBounds(width, height, measurement);
            // Flips the bounds from Y-up into the Y-down drawing space: Y=10 and Height=30 give a
            // rect from -40 to -10, mirroring 10 to 40.
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            Rectangle2 visible = GetFullImageBounds(bounds, State);
            Rect imageRect = GetFlippedRect(visible);

            // Markers are tested in list order, so where markers overlap the earlier index wins;
            // the corner ellipse is checked only after no frame marker matched.
            if ((int)dragKind == Constants.Get(22656))
            {
                List<EllipseGeometry> markers = BuildMarkerEllipses(rect);
                for (int index = Constants.Get(22660); index < markers.Count; index += Constants.Get(22692))
                {
                    if (!markers[index].FillContains(localPoint))
                        continue;

                    if (index == 0)
                        return (Grade)Constants.Get(22664);
                    if (index == Constants.Get(22668))
                        return (Grade)Constants.Get(22672);
                    if (index == Constants.Get(22676))
                        return (Grade)Constants.Get(22680);
                    if (index == Constants.Get(22684))
                        return (Grade)Constants.Get(22688);
                }

                EllipseGeometry corner = CreateCornerEllipse(rect);
                if (corner.FillContains(localPoint))
                    return (Grade)Constants.Get(22696);
            }
            else if ((int)dragKind == Constants.Get(22700))
            {
                // Markers on the frame rect are tested before those on the image rect, so a frame
                // marker takes priority where the two overlap.
                List<EllipseGeometry> markers = BuildMarkerEllipses(rect);
                for (int index = Constants.Get(22704); index < markers.Count; index += Constants.Get(22736))
                {
                    if (!markers[index].FillContains(localPoint))
                        continue;

                    if (index == 0)
                        return (Grade)Constants.Get(22708);
                    if (index == Constants.Get(22712))
                        return (Grade)Constants.Get(22716);
                    if (index == Constants.Get(22720))
                        return (Grade)Constants.Get(22724);
                    if (index == Constants.Get(22728))
                        return (Grade)Constants.Get(22732);
                }

                List<EllipseGeometry> imageMarkers = BuildMarkerEllipses(imageRect);
                for (int index = Constants.Get(22740); index < imageMarkers.Count; index += Constants.Get(22772))
                {
                    if (!imageMarkers[index].FillContains(localPoint))
                        continue;

                    if (index == 0)
                        return (Grade)Constants.Get(22744);
                    if (index == Constants.Get(22748))
                        return (Grade)Constants.Get(22752);
                    if (index == Constants.Get(22756))
                        return (Grade)Constants.Get(22760);
                    if (index == Constants.Get(22764))
                        return (Grade)Constants.Get(22768);
                }
            }

            // Reached when no marker contains the point or dragKind matches neither branch.
            return (Grade)Constants.Get(22776);
        }

        public override void Render(ContainerVisual container, double width, double height, Measurement measurement, bool isAbsolute, bool isEditing, DragKind dragKind, double offsetX, double offsetY, BackgroundWorker worker, Document document)
        {
            // When IsVisible is false, nothing is drawn and no visual is added to the container.
            if (!IsVisible)
                return;

            // Same geometry as ResolveTarget, so drawn markers and hit-tested markers line up.
            Transform transform = BuildTransform(width, height);
            Rectangle2 bounds = GetBounds(width, height, measurement);
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            Rectangle2 visible = GetFullImageBounds(bounds, State);
            Rect imageRect = GetFlippedRect(visible);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.PushTransform(transform);
                BitmapImage image = State.GetImage(isAbsolute, document);

                int showWhole = isAbsolute ? Constants.Get(22784) : ((int)dragKind == Constants.Get(22780) ? 1 : 0);
                // Unclipped image only while editing with showWhole nonzero; outside editing the
                // image is clipped to rect; while editing with showWhole zero the image is not
                // drawn in this block.
                if ((showWhole & (isEditing ? 1 : 0)) != 0)
                {
                    context.PushOpacity(Opacity);
                    context.DrawImage(image, imageRect);
                    context.Pop();
                }
                else if (!isEditing)
                {
                    // Clip is pushed before opacity, and the two Pops unwind them in reverse
                    // order.
                    context.PushClip(new RectangleGeometry(rect));
                    context.PushOpacity(Opacity);
                    context.DrawImage(image, imageRect);
                    context.Pop();
                    context.Pop();
                }

                // Overlays appear only while editing, and only when isAbsolute, as 0 or 1, equals
                // the constant.
                if ((isAbsolute ? 1 : 0) == Constants.Get(22788) & isEditing)
                {
                    if ((int)dragKind == Constants.Get(22792))
                    {
                        Geometry outer = new RectangleGeometry(new Rect(Constants.GetDouble(22796), Constants.GetDouble(22804), Constants.GetDouble(22812), Constants.GetDouble(22820)));
                        Geometry inner = new RectangleGeometry(rect);
                        // Combines a fixed outer rectangle with the frame rect; the shade is drawn
                        // first so the highlight and markers appear on top of it.
                        Geometry shade = new CombinedGeometry((GeometryCombineMode)Constants.Get(22828), outer, inner);
                        Color shadeColor = new RgbaColor(Constants.GetDouble(22832), Constants.GetDouble(22840), Constants.GetDouble(22848), Constants.GetDouble(22856)).MediaColor;
                        context.DrawGeometry(new SolidColorBrush(shadeColor), null, shade);
                        DrawHighlight(context, imageRect);
                        DrawMarkerEllipses(context, imageRect);
                        DrawCornerMarkers(context, rect);
                    }

                    if ((int)dragKind == Constants.Get(22864) || (int)dragKind == Constants.Get(22868))
                    {
                        DrawHighlight(context, rect);
                    }

                    if ((int)dragKind == Constants.Get(22872))
                    {
                        DrawMarkerEllipses(context, rect);
                        DrawMarker(context, rect);
                    }
                }

                // Matches the PushTransform above, so the context has no open pushes when it is
                // closed.
                context.Pop();
            }

            // The visual is added whenever the element is visible, even if this pass drew nothing
            // into it.
            container.Children.Add(visual);
        }

        public override void OnCropDrag(Point2 startPoint, Point2 previousPoint, Point2 currentPoint, double width, double height, Measurement measurement, MouseEventArgs e, DiagramElement source, Grade grade)
        {
            // The crop drag moves this element, so the points are mapped through source, like its
            // bounds below and the result in UpdateViewport.
            Transform transform = source.BuildTransform(width, height);
            // Pointer points go through source's inverse transform, the same mapping ResolveTarget
            // uses for hit-testing.
            Point start = transform.Inverse.Transform(ToScreenPoint(startPoint, width, height));
            Point previous = transform.Inverse.Transform(ToScreenPoint(previousPoint, width, height));
            Point current = transform.Inverse.Transform(ToScreenPoint(currentPoint, width, height));

            // Negating Y returns to the Y-up space of GetBounds: a local point (5, -40) becomes
            // (5, 40).
            startPoint = new Point2(start.X, -start.Y);
            previousPoint = new Point2(previous.X, -previous.Y);
            currentPoint = new Point2(current.X, -current.Y);

            // source must be an ArcNode, or the cast throws.
            ImageViewState sourceState = ((ArcNode)source).State;
            Rectangle2 sourceBounds = source.GetBounds(width, height, measurement);
            Rectangle2 sourceVisible = GetFullImageBounds(sourceBounds, sourceState);
            // Source bounds and source state describe the drag; the result is written into this
            // element's State.
            UpdateViewport(startPoint, previousPoint, currentPoint, width, height, measurement, e, source, grade, sourceBounds, sourceVisible, sourceState, State);
        }

        public override System.Collections.Generic.Dictionary<object, object> WriteState(System.Collections.Generic.Dictionary<object, object> obj, bool isAbsolute)
        {
            base.WriteState(obj, isAbsolute);
            // The state is written after the base entries, under its own key, in the form chosen
            // by isAbsolute.
            obj.CoalesceInsert(StringTable.Resolve(27457), State.ToDictionary(isAbsolute));

            return obj;
        }

        public override void ReadState(System.Collections.Generic.Dictionary<object, object> obj)
        {
            base.ReadState(obj);
            ImageViewState state = new ImageViewState();
            // A missing key throws KeyNotFoundException, and a value that is not a JObject fails
            // the cast.
            state.ReadState(((JObject)obj[StringTable.Resolve(27457)]).ToObject<System.Collections.Generic.Dictionary<object, object>>());
            // State is replaced only after the read finishes, so a failing read leaves the
            // previous state unchanged.
            State = state;
        }
    }
}
