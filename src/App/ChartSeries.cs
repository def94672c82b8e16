using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json.Linq;

namespace App {
    //===============================================================================================
    // A plain shape: drawn through its ShapeStyle like PlainFrame draws its border, with no picture.
    //===============================================================================================
    internal class ChartSeries : DrawingObject {
        public ShapeStyle Border;

        public ChartSeries() {
            Border = ShapeStyle.CreateForShape(CommandId.Command0);
        }

        public ChartSeries(CommandId kind) {
            Border = ShapeStyle.CreateForShape(kind);
        }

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

        public override BlendMode Kind {
            get {
                return BlendMode.Lighten;
            }
        }

        public override string GetName() {
            return "Shape";
        }

        public override DrawingObject Clone() {
            ChartSeries shape = new ChartSeries();
            CopyStateTo(shape);
            return shape;
        }

        public override void CopyStateTo(DrawingObject target) {
            base.CopyStateTo(target);
            ((ChartSeries)target).Border = Border.Clone();
        }

        public override void Render(ContainerVisual container, double width, double height, Viewport viewport, bool isPrinting, bool isOverlay, QualityLevel mode, double progressStart, double progressRange, BackgroundWorker worker, DesignProject project) {
            if (!IsVisible) {
                return;
            }
            Transform transform = CreateTransform(width, height);
            Bounds bounds = GetBounds(width, height, viewport);
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen()) {
                dc.PushTransform(transform);
                if (!isOverlay) {
                    dc.PushOpacity(Opacity);
                    Border.Draw(dc, bounds, width, viewport.ReferenceWidth);
                    dc.Pop();
                } else if (!isPrinting) {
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
                dc.Pop();
            }
            container.Children.Add(drawingVisual);
        }

        /// <summary>
        /// The same handles as PlainFrame in single selection; a shape has no crop mode.
        /// </summary>
        public override HitRegion HitTestHandle(Vector2D position, double width, double height, Viewport viewport, QualityLevel mode) {
            if (mode != QualityLevel.Low) {
                return HitRegion.None;
            }
            Transform transform = CreateTransform(width, height);
            Point point = transform.Inverse.Transform(DrawingObject.FlipToScreen(position, width, height));
            Bounds bounds = GetBounds(width, height, viewport);
            Rect rect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            if (!IsScaledByWidth) {
                HitRegion[] edgeRegions = { HitRegion.Sweep, HitRegion.ResizeBottom, HitRegion.Extend, HitRegion.ResizeBottomLeft };
                List<Geometry> edges = GetEdgeHandles(rect);
                for (int index = 0; index < edges.Count && index < edgeRegions.Length; index++) {
                    if (edges[index].FillContains(point)) {
                        return edgeRegions[index];
                    }
                }
            }
            HitRegion[] cornerRegions = { HitRegion.ResizeTop, HitRegion.ResizeTopRight, HitRegion.ResizeRight, HitRegion.ResizeBottomRight };
            List<EllipseGeometry> corners = GetCornerHandles(rect);
            for (int index = 0; index < corners.Count && index < cornerRegions.Length; index++) {
                if (corners[index].FillContains(point)) {
                    return cornerRegions[index];
                }
            }
            if (CreateRotateHandleGeometry(rect).FillContains(point)) {
                return HitRegion.ResizeTopLeft;
            }
            return HitRegion.None;
        }

        public override Dictionary<object, object> WriteState(Dictionary<object, object> state, bool isPrinting) {
            base.WriteState(state, isPrinting);
            state["shbd"] = Border.Serialize(isPrinting);
            return state;
        }

        public override void ReadState(Dictionary<object, object> state) {
            base.ReadState(state);
            Dictionary<object, object> borderState = ((JObject)state["shbd"]).ToObject<Dictionary<object, object>>();
            ShapeStyle style = ShapeStyle.CreateForShape((CommandId)(int)(long)borderState["bdi"]);
            style.Deserialize(borderState);
            Border = style;
        }
    }
    //===============================================================================================
}
