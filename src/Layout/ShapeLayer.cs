/*
 * Defines a diagram element that pairs a callout shape (Style) with an image state (Stroke), and
 * draws, hit-tests, drags, clones and serializes the two together. Render and ResolveTarget build
 * the same item transform and the same Y-flipped core and label rectangles, so the handles drawn
 * in the overlay line up with the areas the click test checks. The label rectangle is always
 * derived from the core bounds through Style.ApplyTransform and then widened by GetFullImageBounds
 * with Stroke. WriteState and ReadState share one string-table key for each member, and ReadState
 * rebuilds the shape from its stored kind before loading it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using Point = System.Windows.Point;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using System.Windows.Input;
using System.ComponentModel;

namespace Layout {
    class ShapeLayer : DiagramElement {

        /// <summary>
        /// Callout shape that turns the core bounds into the label bounds and supplies the outline
        /// geometry; ReadState and CopyStateTo assign a new instance here rather than changing the
        /// old one.
        /// </summary>
        public CalloutShape Style;
        /// <summary>
        /// Image state for the label area; unlike Style, CopyStateTo copies into the target's
        /// existing instance, so a target must already have one.
        /// </summary>
        public ImageViewState Stroke;

        public ShapeLayer() {
            // The initial shape kind comes from Constants.Get(22112), so every new layer,
            // including each one made by Clone, starts with the same shape until state is copied
            // or read into it.
            Style = CalloutShape.Create((HandleKind)Constants.Get(22112));
            Stroke = new ImageViewState();
        }


        /// <summary>
        /// Circular here means the shape's IsDashed value; it removes the inner rectangles from
        /// both drawing and hit testing.
        /// </summary>
        public override bool IsCircular {
            get { return Style.IsDashed; }
        }

        public override bool IsRotatable {
            // Depends only on a constant, so it is the same for every instance; Render returns at
            // once when it is false.
            get { return Constants.Get(21844) != 0; }
        }

        public override double Pitch {
            get {
                return Style.OffsetX;
            }
        }

        public override string Describe() {
            return StringTable.Resolve(27295);
        }

        public override Alignment Kind {
            get {
                return (Alignment)Constants.Get(21848);
            }
        }

        public override DiagramElement Clone() {
            ShapeLayer bs = new ShapeLayer();
            // Clone relies on the constructor having created Stroke, because CopyStateTo copies
            // into it rather than replacing it.
            CopyStateTo(bs);
            return bs;
        }

        public override void Render(ContainerVisual parentVisual, double width, double height,
            Measurement epp, bool forPrinting, bool overlayOnly, DragKind dragKind, double viewX,
            double viewY, BackgroundWorker worker, Document document) {
            // When IsRotatable is false nothing at all is drawn, not even the overlay.
            if (!IsRotatable)
                return;

            // Drawing center of item
            Transform t = BuildTransform(width, height);

            //
            // Draw core
            //
            // Core
            Rectangle2 corerect = GetBounds(width, height, epp);
            // Mirrors the core rectangle across the X axis for drawing: X=10, Y=20, W=30, H=40
            // becomes a Rect at X=10, Y=-60 with the same size, covering -60..-20, the mirror of
            // 20..60.
            Rect finalcoreRect1 = new Rect(corerect.X, -(corerect.Y + corerect.Height), corerect.Width, corerect.Height);

            //
            // Draw label area
            //
            Rect finalTotalRect;
            // Label bounds come from the core bounds through the shape, using the width and the
            // measurement's scaled length; the plain flipped copy below is used only for the
            // empty-label icon.
            Rectangle2 totalrect = Style.ApplyTransform(corerect, width, epp.ScaledLength);


            // Label area without color
            Rect finalTotalRect1 = new Rect(totalrect.X, -(totalrect.Y + totalrect.Height), totalrect.Width, totalrect.Height);

            // color area
            Rectangle2 labelRect = DiagramElement.GetFullImageBounds(totalrect, Stroke);
            // finalTotalRect also includes the image bounds added by GetFullImageBounds; the image
            // and the label handles are drawn there.
            finalTotalRect = DiagramElement.GetFlippedRect(labelRect);


            // Drawing visual
            DrawingVisual dvLabel = new DrawingVisual();
            // The context from RenderOpen belongs to dvLabel; the try/finally below makes
            // Singleton89.Invoke run on it even if a drawing call throws, and only after that is
            // dvLabel added to the parent.
            DrawingContext dc = dvLabel.RenderOpen();

            BitmapImage bi;

            try {
                //  Transform to center point
                dc.PushTransform(t);

                // Draw core
                if (!overlayOnly) {
                    // Builds the core rectangle from finalcoreRect1's values, each offset or
                    // scaled by its own constant; it is drawn only when overlayOnly is false.
                    Rect corevisualrect = new Rect(SingletonHolder84.Call(ref finalcoreRect1) - Constants.GetDouble(21852) * RectHeightReader.Call(ref finalcoreRect1),
                        InstanceHolder103.Call(ref finalcoreRect1) - Constants.GetDouble(21860) * RectBottomReader.Call(ref finalcoreRect1),
                        Constants.GetDouble(21868) * RectHeightReader.Call(ref finalcoreRect1),
                        Constants.GetDouble(21876) * RectBottomReader.Call(ref finalcoreRect1));

                    InstanceHolder02.Invoke(dc, InstanceHolder016.Call(corevisualrect));
                    ClipApplier.Invoke(dc, Opacity);
                }

                // Draw label backgroud with color
                bi = Stroke.GetImage(forPrinting, document);

                // Label drawing
                if ((forPrinting || (int)dragKind == Constants.Get(21884)) && !overlayOnly) {
                    // Printing, or a drag kind equal to Constants.Get(21884), draws only the image
                    // with no outline; the overlay pass takes neither label branch.
                    RectImageDrawer.Invoke(dc, bi, finalTotalRect);
                } else if (!overlayOnly) {
                    // Drawing label outline (for orientation)
                    InstanceHolder02.Invoke(dc, Style.CreateGeometry(totalrect, width, epp.ScaledLength));

                    // With an empty Stroke the image is skipped and an icon is drawn in the
                    // unwidened label rectangle instead, so an empty label still shows on screen.
                    if (!Stroke.IsEmpty) {
                        // Fill label backgroud with color
                        RectImageDrawer.Invoke(dc, bi, finalTotalRect);
                    } else if (!forPrinting) {
                        DiagramElement.DrawIcon(dc, finalTotalRect1, Constants.GetDouble(21892));

                    }
                    Singleton45.Invoke(dc);
                }

                // The print area is drawn on every non-overlay pass, after the label, so it sits
                // on top of it.
                if (!overlayOnly) {
                    // Drawing printer area
                    Style.DrawPrintArea(dc, corerect, width, epp.ScaledLength);
                }


                // Label orientation icon
                if ((forPrinting ? 1 : 0) == Constants.Get(21900) & overlayOnly) {
                    // Overlay handles are drawn only when overlayOnly is set and forPrinting
                    // matches Constants.Get(21900); each drag kind below picks which rectangle
                    // gets handles.
                    if ((int)dragKind == Constants.Get(21904)) {
                        Geometry geoa = InstanceHolder016.Call(new Rect(Constants.GetDouble(21908), Constants.GetDouble(21916), Constants.GetDouble(21924), Constants.GetDouble(21932)));

                        // Marking area of label
                        Geometry geob = Style.CreateGeometry(totalrect, width, epp.ScaledLength);
                        // The shaded region is the fixed rectangle from constants combined with
                        // the label outline in a mode from Constants.Get(21940), then filled with
                        // a color whose four channels are also constants.
                        Geometry result = GeometryCombiner.Call((GeometryCombineMode)Constants.Get(21940), geoa, geob);
                        TitleStyle.Invoke(dc, BrushCache.Call(new RgbaColor(Constants.GetDouble(21944), Constants.GetDouble(21952), Constants.GetDouble(21960), Constants.GetDouble(21968)).MediaColor), null, result);

                        DrawHighlight(dc, finalTotalRect);
                        DrawMarkerEllipses(dc, finalTotalRect);
                    }
                    // These two drag kinds highlight the core instead of the label.
                    if ((int)dragKind == Constants.Get(21976) || (int)dragKind == Constants.Get(21980))
                        DrawHighlight(dc, finalcoreRect1);
                    if ((int)dragKind == Constants.Get(21984)) {
                        DrawMarker(dc, finalcoreRect1);
                        DrawMarkerEllipses(dc, finalcoreRect1);
                        // Circular shapes get no inner rectangles, just as ResolveTarget skips
                        // testing them for circular shapes.
                        if (!IsCircular)
                            DrawInnerRectangles(dc, finalcoreRect1);
                    }
                }

                if (!overlayOnly) {
                    Singleton45.Invoke(dc);

                    Singleton45.Invoke(dc);
                }
                Singleton45.Invoke(dc);
            } finally {
                Singleton89.Invoke(dc);
            }

            // Draw new label visual
            InstanceHolder079.Invoke(KernelSize.Invoke(parentVisual), dvLabel);
        }

        public override void CopyStateTo(DiagramElement target) {
            base.CopyStateTo(target);
            ((ShapeLayer)target).Style = Style.Clone();
            // target must be a ShapeLayer or the casts throw; Style gets its own clone, while
            // Stroke's values are copied into the target's existing Stroke.
            Stroke.CopyTo(((ShapeLayer)target).Stroke);
        }

        public override Grade ResolveTarget(Point2 clickPoint, double width, double height, Measurement epp, DragKind dragKind) {
            // Drawing center of item
            Transform t = BuildTransform(width, height);
            // The click is mapped with a transform built the same way as in Render, so it can be
            // tested against the same flipped rectangles Render draws.
            Point point = PointTransformer.Invoke(ListSlot.Invoke(t), DiagramElement.ToScreenPoint(clickPoint, width, height));

            // Drawing core
            Rectangle2 corerect = GetBounds(width, height, epp);
            Rect finalcoreRect1 = new Rect(corerect.X, -(corerect.Y + corerect.Height), corerect.Width, corerect.Height);

            // returning which part of the print object was clicked on
            if ((int)dragKind == Constants.Get(21988)) {
                // Tests run in a fixed order and the first hit returns: inner rectangles, then
                // marker ellipses, then the corner ellipse; a hit at an index not listed below
                // returns nothing and the loop goes on.
                if (!IsCircular) {
                    // cutting line points
                    List<Geometry> rectangles = BuildInnerRectangles(finalcoreRect1);
                    for (int j = Constants.Get(21992); j < FontWeight2.Invoke(rectangles); j += Constants.Get(22024)) {

                        Geometry geo = SingletonHolder223.Invoke(rectangles, j);
                        if (Tag2.Invoke(geo, point)) {
                            if (j == 0) {
                                return (Grade)Constants.Get(21996);
                            } else if (j == Constants.Get(22000)) {
                                return (Grade)Constants.Get(22004);
                            } else if (j == Constants.Get(22008)) {
                                return (Grade)Constants.Get(22012);
                            } else if (j == Constants.Get(22016)) {
                                return (Grade)Constants.Get(22020);
                            }
                        }
                    }
                }

                // diamond
                List<EllipseGeometry> ellipses = BuildMarkerEllipses(finalcoreRect1);
                for (int j = Constants.Get(22028); j < ListCounter.Invoke(ellipses); j += Constants.Get(22060)) {
                    EllipseGeometry geo = InstanceHolder37.Invoke(ellipses, j);
                    if (Tag2.Invoke(geo, point)) {
                        if (j == 0) {
                            return (Grade)Constants.Get(22032);
                        } else if (j == Constants.Get(22036)) {
                            return (Grade)Constants.Get(22040);
                        } else if (j == Constants.Get(22044)) {
                            return (Grade)Constants.Get(22048);
                        } else if (j == Constants.Get(22052)) {
                            return (Grade)Constants.Get(22056);
                        }
                    }
                }

                // The corner ellipse is tested last, so where it overlaps an inner rectangle or a
                // marker ellipse, those win.
                EllipseGeometry geom11 = CreateCornerEllipse(finalcoreRect1);
                if (Tag2.Invoke(geom11, point)) {
                    return (Grade)Constants.Get(22064);
                }
            }// flourish square (outside)
            else if ((int)dragKind == Constants.Get(22068)) {
                // This drag kind tests handles on the outer label rectangle, built with the same
                // ApplyTransform, GetFullImageBounds and flip steps that give finalTotalRect in
                // Render.
                Rectangle2 corerect1 = Style.ApplyTransform(corerect, width, epp.ScaledLength);
                Rect finalcoreRect11 = new Rect(corerect1.X, -(corerect1.Y + corerect1.Height), corerect1.Width, corerect1.Height);

                Rectangle2 outerRect = DiagramElement.GetFullImageBounds(corerect1, Stroke);

                Rect printF11 = DiagramElement.GetFlippedRect(outerRect);




                List<EllipseGeometry> theEllipse = BuildMarkerEllipses(printF11);
                for (int j = Constants.Get(22072); j < ListCounter.Invoke(theEllipse); j += Constants.Get(22104)) {
                    EllipseGeometry geo = InstanceHolder37.Invoke(theEllipse, j);
                    if (Tag2.Invoke(geo, point)) {
                        if (j == 0) {
                            return (Grade)Constants.Get(22076);
                        }
                        if (j == Constants.Get(22080)) {
                            return (Grade)Constants.Get(22084);
                        }
                        if (j == Constants.Get(22088)) {
                            return (Grade)Constants.Get(22092);
                        }
                        if (j == Constants.Get(22096)) {
                            return (Grade)Constants.Get(22100);
                        }
                    }
                }
            }

            // A click that hits no handle, or a drag kind with no tests, gets this default grade.
            return (Grade)Constants.Get(22108);
        }



        public override Dictionary<object, object> WriteState(Dictionary<object, object> dict, bool forPrinting) {
            Dictionary<object, object> dic = base.WriteState(dict, forPrinting);
            // These two keys must match the ones ReadState reads; the entries go into dict, which
            // is also what is returned.
            InstanceHolder031.Invoke(dict, StringTable.Resolve(27318), Style.ToDictionary(forPrinting));
            InstanceHolder031.Invoke(dict, StringTable.Resolve(27329), Stroke.ToDictionary(forPrinting));
            return dict;
        }

        public override void OnCropDrag(Point2 start, Point2 previous, Point2 current, double width, double height, Measurement epp, MouseEventArgs mouseArgs, DiagramElement source, Grade handle) {
            // Drawing center of item
            Transform t = BuildTransform(width, height);

            // Label movement with mouse pointer
            Point p1 = PointTransformer.Invoke(ListSlot.Invoke(t), DiagramElement.ToScreenPoint(start, width, height));
            Point p2 = PointTransformer.Invoke(ListSlot.Invoke(t), DiagramElement.ToScreenPoint(previous, width, height));
            Point p3 = PointTransformer.Invoke(ListSlot.Invoke(t), DiagramElement.ToScreenPoint(current, width, height));
            // Y is negated after the transform to bring the points back from the flipped drawing
            // space into the same space as the Rectangle2 bounds used below.
            start = new Point2(InstanceHolder094.Call(ref p1), -PointYReader.Call(ref p1));
            previous = new Point2(InstanceHolder094.Call(ref p2), -PointYReader.Call(ref p2));
            current = new Point2(InstanceHolder094.Call(ref p3), -PointYReader.Call(ref p3));




            // Drawing core which is marquee to move with this core lying in it
            Rectangle2 corerect = GetBounds(width, height, epp);
            // Label and outer bounds are derived from source's Style and Stroke, not this layer's;
            // source must be a ShapeLayer or the cast throws.
            Rectangle2 corerect1 = ((ShapeLayer)source).Style.ApplyTransform(corerect, width, epp.ScaledLength);

            // Both source's Stroke and this layer's Stroke are passed to UpdateViewport, together
            // with the core-derived label and outer bounds.
            Rectangle2 outerRect = DiagramElement.GetFullImageBounds(corerect1, ((ShapeLayer)source).Stroke);

            // Move the whole label as a marquee while the mouse is down
            UpdateViewport(start, previous,
                current, width, height,
                     epp, mouseArgs, source, handle,
                corerect1, outerRect,
                    ((ShapeLayer)source).Stroke, Stroke);

        }

        public override void ReadState(Dictionary<object, object> dict) {
            base.ReadState(dict);
            // The stored shape arrives as a JObject and is turned back into a dictionary before
            // use.
            Dictionary<object, object> dic = ((JObject)DictionaryValues.Invoke(dict, StringTable.Resolve(27318))).ToObject<Dictionary<object, object>>();
            // Newtonsoft reads JSON integers as long, so the kind is unboxed as long before
            // narrowing to int and casting to HandleKind.
            var kind = (HandleKind)(int)(long)DictionaryValues.Invoke(dic, StringTable.Resolve(23790));
            // The shape is built for the stored kind first and only then loads its other values,
            // so the instance type matches the saved kind.
            CalloutShape type = CalloutShape.Create(kind);
            type.Load(dic);
            Style = type;
            // Stroke is replaced by a fresh instance filled from the second key rather than
            // updated in place.
            ImageViewState borderFillProps = new ImageViewState();
            borderFillProps.ReadState(((JObject)DictionaryValues.Invoke(dict, StringTable.Resolve(27329))).ToObject<Dictionary<object, object>>());
            Stroke = borderFillProps;
        }
    }   
}
