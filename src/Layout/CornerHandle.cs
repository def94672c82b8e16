/*
 * Wraps a CalloutShape held in Strategy as a diagram element that can be drawn, hit-tested, copied
 * and saved. Render draws the shape through Strategy and then, when only handles are requested,
 * overlays highlight, marker, ellipse and corner-rectangle geometry built from a vertically
 * mirrored bounds rectangle. ResolveTarget rebuilds that same rectangle from the same transform
 * and bounds, then tests the click point against the handle geometry and returns a Grade for the
 * first hit. WriteState stores Strategy's dictionary under one resource key, and ReadState reads
 * it back from the same key to rebuild Strategy.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    class CornerHandle : DiagramElement {
        #region Init

        /// <summary>
        /// Supplies IsDashed, OffsetX and Draw for this element; it is replaced in ReadState and in
        /// CopyStateTo.
        /// </summary>
        public CalloutShape Strategy;

        public CornerHandle() {
            // Starts with a kind taken from the value table, which ReadState overwrites with the
            // stored kind.
            Strategy = CalloutShape.Create((HandleKind)ValueTable.Get(23124));
		}

        /// <summary>
        /// When this is true, Render skips the corner rectangles and ResolveTarget skips testing
        /// them.
        /// </summary>
        public override bool IsCircular {
            get {
                return Strategy.IsDashed;
            }
        }
        public override double Pitch {
            get {
                return Strategy.OffsetX;
            }
        }
		public override Alignment Kind {
			get {
				return (Alignment)ValueTable.Get(22988);
			}
		}

		public override string Describe() {
			return ResourceStrings.Resolve(27528);
		}

		public override DiagramElement Clone() {
			CornerHandle drawingBorderItem = new CornerHandle();
			// CopyStateTo replaces the default Strategy created by the constructor.
			CopyStateTo(drawingBorderItem);

			return drawingBorderItem;
		}
		public override void Render(ContainerVisual targetVisual, double width, double height, Measurement measurement, bool editMode, bool handlesOnly, DragKind dragKind, double originX, double originY, BackgroundWorker worker, Document document) {
            // When IsVisible is off nothing is drawn and targetVisual is left untouched.
            if (!IsVisible)
                return;

            // Transform and bounds come from the same inputs as in ResolveTarget, so drawn handles
            // sit where clicks are tested.
            var drawingBorderItemTransform = BuildTransform(width, height);
            var shapeSizeWithBorder = GetBounds(width, height, measurement);

            var borderCorrectionRect = default(Rect);
            // The top is set to -(Y+Height), which mirrors the bounds vertically; for example,
            // Y=10 and Height=30 give a top of -40.
            InstanceHolder01.Call(ref borderCorrectionRect, shapeSizeWithBorder.X, -(shapeSizeWithBorder.Y + shapeSizeWithBorder.Height), shapeSizeWithBorder.Width, shapeSizeWithBorder.Height);

            var canvasVisual = InstanceHolder086.Call();

            using (var dc = Cadence.Invoke(canvasVisual)) {
                SingletonHolder073.Invoke(dc, drawingBorderItemTransform);
                if (!handlesOnly) {
                    //set the visual area to the item with border
                    var itemWithBorder = default(Rect);
                    // The clip rectangle is offset and resized from borderCorrectionRect by four
                    // factors from the value table.
                    InstanceHolder01.Call(ref itemWithBorder,
                        SingletonHolder84.Call(ref borderCorrectionRect) - ValueTable.GetDouble(22992) * RectHeightReader.Call(ref borderCorrectionRect),
                        InstanceHolder103.Call(ref borderCorrectionRect) - ValueTable.GetDouble(23000) * RectBottomReader.Call(ref borderCorrectionRect),
                        ValueTable.GetDouble(23008) * RectHeightReader.Call(ref borderCorrectionRect),
                        ValueTable.GetDouble(23016) * RectBottomReader.Call(ref borderCorrectionRect));
                    InstanceHolder02.Invoke(dc, InstanceHolder016.Call(itemWithBorder));
                    ClipApplier.Invoke(dc, Opacity);
                    //draw the rect shape including border
                    Strategy.Draw(dc, shapeSizeWithBorder, width, measurement.ScaledLength);
                    Singleton45.Invoke(dc);
                    Singleton45.Invoke(dc);
                }

                //draw the size grip if enabled
                if ((editMode ? 1 : 0) == ValueTable.Get(23024) & handlesOnly) {
                    if ((int)dragKind == ValueTable.Get(23028) || (int)dragKind == ValueTable.Get(23032))
                        DrawHighlight(dc, borderCorrectionRect);

                    if ((int)dragKind == ValueTable.Get(23036)) {
                        DrawMarker(dc, borderCorrectionRect);
                        DrawMarkerEllipses(dc, borderCorrectionRect);
                        // This mirrors ResolveTarget, where circular shapes have no
                        // corner-rectangle hit regions.
                        if (!IsCircular)
                            DrawInnerRectangles(dc, borderCorrectionRect);
                    }
                }

                Singleton45.Invoke(dc);
            }

            // The canvas drawn above is added to a visual obtained from targetVisual.
            var scaledVisual = KernelSize.Invoke(targetVisual);
            var container = InstanceHolder079.Invoke(scaledVisual, canvasVisual);
        }

		public override Grade ResolveTarget(Point2 point, double width, double height, Measurement measurement, DragKind dragKind) {
			var drawingBorderItemTransform = BuildTransform(width, height);
			// The click point is converted to screen coordinates and then mapped through a value
			// derived from the same transform Render uses.
			var clickPoint = PointTransformer.Invoke(ListSlot.Invoke(drawingBorderItemTransform), DiagramElement.ToScreenPoint(point, width, height));
			//get all the shape area needed
			var shapeArea = GetBounds(width, height, measurement);
			var borderCorrectionRect = default(Rect);
			InstanceHolder01.Call(ref borderCorrectionRect, shapeArea.X, -(shapeArea.Y + shapeArea.Height), shapeArea.Width, shapeArea.Height);

			// Only this drag kind is hit-tested; every other kind falls through to the default
			// Grade at the end.
			if ((int)dragKind == ValueTable.Get(23040)) {
				if (!IsCircular) {
					//check the resize handles
					var outer = BuildInnerRectangles(borderCorrectionRect);
					// The first rectangle containing the point decides the result; a hit on an
					// index not listed below keeps the loop going.
					for (int i = ValueTable.Get(23044); i < FontWeight2.Invoke(outer); i += ValueTable.Get(23076)) {
						var g = SingletonHolder223.Invoke(outer, i);
						if (Tag2.Invoke(g, clickPoint)) {
							//at the left top handle
							if (i == 0)
								return (Grade)ValueTable.Get(23048);
							//at the right top handle
							if (i == ValueTable.Get(23052))
								return (Grade)ValueTable.Get(23056);
							//at the right bottom handle
							if (i == ValueTable.Get(23060))
								return (Grade)ValueTable.Get(23064);
							//at the left bottom handle
							if (i == ValueTable.Get(23068))
								return (Grade)ValueTable.Get(23072);
						}
					}
				}

				//check the curve Middle resize handles
				var outerCurveMiddle = BuildMarkerEllipses(borderCorrectionRect);
				// The curve-middle ellipses are tested only after the corner rectangles, so a
				// corner wins where the two overlap.
				for (int i = ValueTable.Get(23080); i < ListCounter.Invoke(outerCurveMiddle); i += ValueTable.Get(23112)) {
					var g = InstanceHolder37.Invoke(outerCurveMiddle, i);
					if (Tag2.Invoke(g, clickPoint)) {
						if (i == 0)
							return (Grade)ValueTable.Get(23084);
						if (i == ValueTable.Get(23088))
							return (Grade)ValueTable.Get(23092);
						if (i == ValueTable.Get(23096))
							return (Grade)ValueTable.Get(23100);
						if (i == ValueTable.Get(23104))
							return (Grade)ValueTable.Get(23108);
					}
				}

				//check for middle
				var outerCurveOuter = CreateCornerEllipse(borderCorrectionRect);
				if (Tag2.Invoke(outerCurveOuter, clickPoint))
					return (Grade)ValueTable.Get(23116);
			}

			// This is returned when nothing was hit or the drag kind was not the hit-tested one.
			return (Grade)ValueTable.Get(23120);
		}

		public override void CopyStateTo(DiagramElement target) {
			base.CopyStateTo(target);
			((CornerHandle)target).Strategy = Strategy.Clone();
		}

		public override Dictionary<object,object> WriteState(Dictionary<object, object> dictionary, bool editMode) { 
			var baseDict = base.WriteState(dictionary, editMode);
			// The entry is written into the dictionary that was passed in, under the key ReadState
			// reads.
			InstanceHolder031.Invoke(dictionary, ResourceStrings.Resolve(27553), Strategy.ToDictionary(editMode));

			return dictionary;
		}

		public override void ReadState(Dictionary<object,object> dictionary) {
			base.ReadState(dictionary);
			// The stored value must be a JObject, as produced by JSON parsing; any other value
			// makes the cast throw.
			var dictDrawingBorderItem = ((JObject)DictionaryReader.Get(dictionary, ResourceStrings.Resolve(27553))).ToObject<Dictionary<object, object>>();
			// JSON integers arrive as long, so the value is narrowed to int before the enum cast.
			var drawingBorderType = (HandleKind)(int)(long)DictionaryReader.Get(dictDrawingBorderItem, ResourceStrings.Resolve(23790));
			var drawingBorderOriginal = CalloutShape.Create(drawingBorderType);
			drawingBorderOriginal.Load(dictDrawingBorderItem);
			// Strategy is replaced only after Load returns, so a failing Load leaves the previous
			// shape in place.
			Strategy = drawingBorderOriginal;
		}
		#endregion
	}
}
