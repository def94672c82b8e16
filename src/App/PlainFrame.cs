/*
 * Draws a picture inside a border shape and lets the user move or resize it on a canvas. The
 * ShapeStyle in Border supplies the outline geometry and the inner bounds, and PictureSettings
 * decides where the image sits inside those bounds. Render, HitTestHandle and DragCrop rebuild the
 * same transform and bounds from the frame's size and the viewport, so the handles that are drawn
 * match the ones that are tested and dragged. CopyStateTo, WriteState and ReadState carry both
 * parts along with the base object's state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;

namespace App {
    //===============================================================================================
    // Preview.Preview-Frame-Plain
    //===============================================================================================
    internal class PlainFrame : DrawingObject {
        /// <summary>
        /// Holds the outline shape. Scaling, clipping, the inner bounds and the drawn border all
        /// come from it.
        /// </summary>
        public ShapeStyle Border;
        /// <summary>
        /// Holds the image and where it is placed within the bordered area.
        /// </summary>
        public PictureSettings Picture;

        public PlainFrame() {
            // A new frame starts with the shape style for this command id. Clone and ReadState
            // later replace it.
            Border = ShapeStyle.CreateForShape(CommandId.Command20001);
            Picture = new PictureSettings();
        }

        /// <summary>
        /// The scaling behaviour and the aspect ratio come from the border shape, so changing
        /// Border changes how the frame resizes.
        /// </summary>
        public override bool IsScaledByWidth {
            get {
                return Border.IsScaledByWidth;
            }
        }

        public override double ScaleDivisor {
            get {
                return Border.AspectRatio;
            }
        }

        public override bool IsContainer {
            get {
                return true;
            }
        }

        public override BlendMode Kind {
            get {
                return BlendMode.Darken;
            }
        }

        public override string GetName() {
            return "Plain Frame";
        }

        public override DrawingObject Clone() {
            PlainFrame frame = new PlainFrame();
            CopyStateTo(frame);
            return frame;
        }

        /// <summary>
        /// Does nothing when hidden. Otherwise it adds one DrawingVisual to the container, drawing
        /// the content in a normal pass and the handles in an overlay pass.
        /// </summary>
        public override void Render(ContainerVisual container, double width, double height, Viewport viewport, bool isPrinting, bool isOverlay, QualityLevel mode, double progressStart, double progressRange, BackgroundWorker worker, DesignProject project) {
            if (!IsVisible) {
                return;
            }
            Transform transform = CreateTransform(width, height);
            Bounds bounds = GetBounds(width, height, viewport);
            // Bounds use an upward Y axis. Negating the top edge gives a WPF rect, so bounds (10,
            // 20, 100, 50) become a rect at (10, -70) of size 100 by 50.
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            Bounds borderBounds = Border.AdjustBounds(bounds, width, viewport.ReferenceWidth);
            Rect borderRect = new Rect(borderBounds.X, -(borderBounds.Y + borderBounds.Height), borderBounds.Width, borderBounds.Height);
            Bounds imageBounds = DrawingObject.ComputeResizedBounds(borderBounds, Picture);
            Rect imageRect = DrawingObject.GetFlippedRect(imageBounds);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen()) {
                dc.PushTransform(transform);
                if (!isOverlay) {
                    // The clip reaches 10% past each side: a 100 by 50 rect at (0, -50) is clipped
                    // to (-10, -55, 120, 60), so border strokes at the edge are not cut off.
                    Rect clipRect = new Rect(rect.X - 0.1 * rect.Width, rect.Y - 0.1 * rect.Height, 1.2 * rect.Width, 1.2 * rect.Height);
                    dc.PushClip(new RectangleGeometry(clipRect));
                    dc.PushOpacity(Opacity);
                }
                // The image is fetched in every pass, but it is drawn only in the high-quality
                // non-print overlay or in the content pass when there is an image.
                BitmapImage image = Picture.GetImage(isPrinting, project);
                // In the high-quality overlay the full image is shown unclipped, so the part
                // hidden by the border stays visible under the dark mask drawn below.
                if (!isPrinting && mode == QualityLevel.High && isOverlay) {
                    dc.DrawImage(image, imageRect);
                } else if (!isOverlay) {
                    // The picture is clipped to the border's outline geometry. The matching Pop
                    // follows the picture drawing so that the border itself is not clipped.
                    dc.PushClip(Border.CreateGeometry(bounds, width, viewport.ReferenceWidth));
                    if (!Picture.HasNoImage) {
                        dc.DrawImage(image, imageRect);
                    } else if (!isPrinting) {
                        // A placeholder fills the inner area when there is no image. It is left
                        // out of printed output.
                        DrawingObject.DrawEmptyImage(dc, borderRect, 1d);
                    }
                    dc.Pop();
                }
                if (!isOverlay) {
                    Border.Draw(dc, bounds, width, viewport.ReferenceWidth);
                }
                if (!isPrinting && isOverlay) {
                    if (mode == QualityLevel.High) {
                        // A 20000-unit square minus the border shape leaves everything outside the
                        // frame. This area is shaded 60% black so that only the framed part of the
                        // picture stands out.
                        Geometry everything = new RectangleGeometry(new Rect(-10000d, -10000d, 20000d, 20000d));
                        Geometry shape = Border.CreateGeometry(bounds, width, viewport.ReferenceWidth);
                        Geometry outside = new CombinedGeometry(GeometryCombineMode.Exclude, everything, shape);
                        dc.DrawGeometry(new SolidColorBrush(new NormalizedColor(0d, 0d, 0d, 0.6).MediaColor), null, outside);
                        // In high quality the outline and corner handles follow the image rect, so
                        // the user drags the picture inside the frame rather than the frame.
                        DrawBorder(dc, imageRect);
                        DrawCornerHandles(dc, imageRect);
                    }
                    // Medium quality shows only the outline. Low quality also adds the rotate and
                    // corner handles, plus edge handles when the shape is not locked to its width.
                    if (mode == QualityLevel.Low || mode == QualityLevel.Medium) {
                        DrawBorder(dc, rect);
                    }
                    if (mode == QualityLevel.Low) {
                        DrawRotateHandle(dc, rect);
                        DrawCornerHandles(dc, rect);
                        if (!IsScaledByWidth) {
                            DrawEdgeHandles(dc, rect);
                        }
                    }
                }
                // A content pass pushed a transform, a clip and an opacity, so it pops three
                // times. An overlay pass pushed only the transform and pops once.
                if (!isOverlay) {
                    dc.Pop();
                    dc.Pop();
                }
                dc.Pop();
            }
            container.Children.Add(drawingVisual);
        }

        public override void CopyStateTo(DrawingObject target) {
            base.CopyStateTo(target);
            PlainFrame frame = (PlainFrame)target;
            // The border is cloned, while the picture is copied into the target's existing
            // PictureSettings. The target therefore needs a Picture already, which the constructor
            // provides.
            frame.Border = Border.Clone();
            Picture.CopyTo(frame.Picture);
        }

        /// <summary>
        /// Maps the pointer into the frame's local space and reports the first handle it falls in.
        /// The handles are the same ones Render drew for this quality level, and Medium or any miss
        /// returns None.
        /// </summary>
        public override HitRegion HitTestHandle(Vector2D position, double width, double height, Viewport viewport, QualityLevel mode) {
            Transform transform = CreateTransform(width, height);
            // The inverse transform removes the frame's transform, so handles can be tested
            // against the untransformed rect.
            Point point = transform.Inverse.Transform(DrawingObject.FlipToScreen(position, width, height));
            Bounds bounds = GetBounds(width, height, viewport);
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            if (mode == QualityLevel.Low) {
                if (!IsScaledByWidth) {
                    List<Geometry> edges = GetEdgeHandles(rect);
                    for (int index = 0; index < edges.Count; index++) {
                        if (edges[index].FillContains(point)) {
                            // The case order must follow the list order of GetEdgeHandles.
                            switch (index) {
                            case 0:
                                return HitRegion.Sweep;
                            case 1:
                                return HitRegion.ResizeBottom;
                            case 2:
                                return HitRegion.Extend;
                            case 3:
                                return HitRegion.ResizeBottomLeft;
                            }
                        }
                    }
                }
                // These indices map to regions in the list order of GetCornerHandles, and the
                // high-quality branch uses the same mapping.
                List<EllipseGeometry> corners = GetCornerHandles(rect);
                for (int index = 0; index < corners.Count; index++) {
                    if (corners[index].FillContains(point)) {
                        switch (index) {
                        case 0:
                            return HitRegion.ResizeTop;
                        case 1:
                            return HitRegion.ResizeTopRight;
                        case 2:
                            return HitRegion.ResizeRight;
                        case 3:
                            return HitRegion.ResizeBottomRight;
                        }
                    }
                }
                if (CreateRotateHandleGeometry(rect).FillContains(point)) {
                    return HitRegion.ResizeTopLeft;
                }
            } else if (mode == QualityLevel.High) {
                // High quality tests the corners of the image rect, which is derived exactly as in
                // Render.
                Bounds borderBounds = Border.AdjustBounds(bounds, width, viewport.ReferenceWidth);
                Bounds imageBounds = DrawingObject.ComputeResizedBounds(borderBounds, Picture);
                Rect imageRect = DrawingObject.GetFlippedRect(imageBounds);
                List<EllipseGeometry> corners = GetCornerHandles(imageRect);
                for (int index = 0; index < corners.Count; index++) {
                    if (corners[index].FillContains(point)) {
                        switch (index) {
                        case 0:
                            return HitRegion.ResizeTop;
                        case 1:
                            return HitRegion.ResizeTopRight;
                        case 2:
                            return HitRegion.ResizeRight;
                        case 3:
                            return HitRegion.ResizeBottomRight;
                        }
                    }
                }
            }
            return HitRegion.None;
        }

        public override Dictionary<object, object> WriteState(Dictionary<object, object> state, bool isPrinting) {
            base.WriteState(state, isPrinting);
            // The border and the picture are stored as nested dictionaries under their own keys,
            // and ReadState reads them back from the same keys.
            state["ifobd"] = Border.Serialize(isPrinting);
            state["ifoip"] = Picture.ToDictionary(isPrinting);
            return state;
        }

        /// <summary>
        /// The start, previous and current pointer positions are moved into local space and flipped
        /// back to an upward Y axis before the resize is applied.
        /// </summary>
        public override void DragCrop(Vector2D start, Vector2D previous, Vector2D current, double width, double height, Viewport viewport, MouseEventArgs e, DrawingObject original, HitRegion region) {
            Transform transform = CreateTransform(width, height);
            Point startPoint = transform.Inverse.Transform(DrawingObject.FlipToScreen(start, width, height));
            Point previousPoint = transform.Inverse.Transform(DrawingObject.FlipToScreen(previous, width, height));
            Point currentPoint = transform.Inverse.Transform(DrawingObject.FlipToScreen(current, width, height));
            start = new Vector2D(startPoint.X, -startPoint.Y);
            previous = new Vector2D(previousPoint.X, -previousPoint.Y);
            current = new Vector2D(currentPoint.X, -currentPoint.Y);
            PlainFrame originalFrame = (PlainFrame)original;
            Bounds bounds = GetBounds(width, height, viewport);
            // The bounds come from the frame as it was when the drag began, so each step is
            // measured against a fixed starting layout rather than the changing one.
            Bounds borderBounds = originalFrame.Border.AdjustBounds(bounds, width, viewport.ReferenceWidth);
            Bounds imageBounds = DrawingObject.ComputeResizedBounds(borderBounds, originalFrame.Picture);
            ResizeByHandle(start, previous, current, width, height, viewport, e, original, region, borderBounds, imageBounds, originalFrame.Picture, Picture);
        }

        public override void ReadState(Dictionary<object, object> state) {
            base.ReadState(state);
            // After a JSON round trip the nested state is a JObject and must be converted back
            // into a dictionary.
            Dictionary<object, object> borderState = ((JObject)state["ifobd"]).ToObject<Dictionary<object, object>>();
            // The shape id is read as a long, as Json.NET stores integers, and then narrowed to an
            // int for the enum. The matching style is created first so that Deserialize fills the
            // right shape type.
            CommandId shapeId = (CommandId)(int)(long)borderState["bdi"];
            ShapeStyle style = ShapeStyle.CreateForShape(shapeId);
            style.Deserialize(borderState);
            Border = style;
            PictureSettings picture = new PictureSettings();
            picture.ReadState(((JObject)state["ifoip"]).ToObject<Dictionary<object, object>>());
            Picture = picture;
        }
    }
    //===============================================================================================
}
