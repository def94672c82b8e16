/*
 * Holds a list of Viewport items, each framing a background image inside the element's bounds,
 * plus a shared Scale and the index of the highlighted item. Render, ResolveTarget, FindHitIndex
 * and OnCropDrag each rebuild the same geometry in the same order: BuildTransform, then GetBounds,
 * then ComputeMinGap over all items, then each Viewport's Inflate with that gap. Update moves the
 * highlight to whichever item a point hits, and ResolveTarget's crop branch and OnCropDrag then
 * act on that item through HighlightedItem. WriteState and ReadState save and restore the items,
 * Scale and HighlightIndex under the same resolved keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Layout
{
	public class ImageSeries : DiagramElement
	{
		/// <summary>
		/// List position is the identity HighlightIndex refers to, and FindHitIndex reports the
		/// first match in this order; CopyStateTo clones every entry, so copies never share
		/// Viewport objects.
		/// </summary>
		public List<Viewport> Items;

		/// <summary>
		/// Multiplier applied in ComputeMinGap to the smallest scaled item side, giving the gap
		/// passed to every Viewport.Inflate and HitTest call.
		/// </summary>
		public double Scale;

		/// <summary>
		/// Not range-checked here: ReadState and CopyStateTo assign it as given, and only Update
		/// guards it against a miss.
		/// </summary>
		public int HighlightIndex;

		public ImageSeries()
		{
			Items = new List<Viewport>();
			Scale = ValueTable.GetDouble(22636);
			HighlightIndex = ValueTable.Get(22644);
		}

		public Viewport HighlightedItem
		{
			get
			{
				// The List indexer throws ArgumentOutOfRangeException when Items is empty or the
				// index is stale, which reaches ResolveTarget's crop branch and OnCropDrag.
				return Items[HighlightIndex];
			}
		}

		public static double DefaultMinimum()
		{
			return ValueTable.GetDouble(22276);
		}

		public static double DefaultMaximum()
		{
			return ValueTable.GetDouble(22284);
		}

		public override bool IsCircular
		{
			get
			{
				return ValueTable.Get(22292) != 0;
			}
		}

		public override bool IsRotatable
		{
			get
			{
				return ValueTable.Get(22296) != 0;
			}
		}

		public override Alignment Kind
		{
			get
			{
				return (Alignment)ValueTable.Get(22300);
			}
		}

		public override string Describe()
		{
			// The item count sits between two resolved text fragments.
			return string.Concat(ResourceStrings.Resolve(27377), Items.Count, ResourceStrings.Resolve(27390));
		}

		public override DiagramElement Clone()
		{
			ImageSeries to = new ImageSeries();
			// Goes through CopyStateTo so the new instance gets cloned Viewports rather than
			// references to this element's list.
			CopyStateTo(to);
			return to;
		}

		public override void Render(ContainerVisual objVisual, double itemActualWidth, double itemActualHeight, Measurement measurement, bool isPreviewMode, bool isEditMode, DragKind dragKind, double guiPreviewZoomFactor, double canvasZoomFactor, BackgroundWorker longProcessBackgroundWorker, Document document)
		{
			// An invisible element adds no child visual to objVisual.
			if (!IsVisible)
			{
				return;
			}
			Transform matrixTransform = BuildTransform(itemActualWidth, itemActualHeight);
			Rectangle2 itemBounds = GetBounds(itemActualWidth, itemActualHeight, measurement);
			// Converts the bottom-up Rectangle2 into WPF's downward y axis: with Y = 10 and Height
			// = 20 the Rect spans y from -30 to -10.
			Rect bounds = new Rect(itemBounds.X, -(itemBounds.Y + itemBounds.Height), itemBounds.Width, itemBounds.Height);
			// Computed once from all items, so every item in the loop is inflated by the same
			// amount.
			double minGap = ComputeMinGap(itemBounds, itemActualWidth, itemActualHeight);
			DrawingVisual drawingvisual = new DrawingVisual();
			using (DrawingContext ctx = drawingvisual.RenderOpen())
			{
				// Popped only after the loop and the element-wide overlays, so every shape below
				// is drawn in the element's transformed space.
				ctx.PushTransform(matrixTransform);
				int index = ValueTable.Get(22304);
				while (index < Items.Count)
				{
					Viewport currentRange = Items[index];
					Rectangle2 scaledRange = currentRange.Inflate(itemBounds, minGap);
					Rect scaledRect = new Rect(scaledRange.X, -(scaledRange.Y + scaledRange.Height), scaledRange.Width, scaledRange.Height);
					// Only the image branch replaces this with the item's full image rect; after a
					// colour fill it keeps these table values, and DrawHighlight below uses
					// whichever it holds.
					Rect scaledRangeText = new Rect(ValueTable.GetDouble(22340), ValueTable.GetDouble(22348), ValueTable.GetDouble(22356), ValueTable.GetDouble(22364));
					// The solid colour fill replaces the image only outside edit mode. Its alpha
					// comes from Opacity, not from the selection.
					if (currentRange.CurrentSelection != null && !isEditMode)
					{
						// The fill takes the selection's red, green and blue but the element's
						// Opacity as alpha, and covers exactly the inflated frame.
						ctx.DrawRectangle(new SolidColorBrush(new RgbaColor(currentRange.CurrentSelection.Red, currentRange.CurrentSelection.Green, currentRange.CurrentSelection.Blue, Opacity).MediaColor), null, scaledRect);
					}
					else
					{
						// The full image rect can reach past the inflated frame; it is flipped to
						// WPF coordinates like the other rects.
						Rectangle2 clippedRange = DiagramElement.GetFullImageBounds(scaledRange, currentRange.Notes);
						scaledRangeText = DiagramElement.GetFlippedRect(clippedRange);
						BitmapImage bitmapImage = currentRange.Notes.BackgroundImage(isPreviewMode, document);
						// The bitwise AND with isEditMode means this branch runs only in edit
						// mode; outside preview and a matching drag kind the table value decides,
						// otherwise only the highlighted item shows its whole, unclipped image.
						if (((isPreviewMode || (int)dragKind != ValueTable.Get(22372) ? ValueTable.Get(22376) : (HighlightIndex == index ? 1 : 0)) & (isEditMode ? 1 : 0)) != 0)
						{
							ctx.PushOpacity(Opacity);
							ctx.DrawImage(bitmapImage, scaledRangeText);
							ctx.Pop();
						}
						else if (!isEditMode)
						{
							// Outside edit mode the image is clipped to the item's frame, so only
							// the framed part is visible; in edit mode a false condition above
							// draws nothing for this item.
							ctx.PushClip(new RectangleGeometry(scaledRect));
							// When the Notes need text, the image is skipped and an icon is drawn
							// instead, and only outside preview.
							if (!currentRange.Notes.ShouldConsiderText)
							{
								ctx.PushOpacity(Opacity);
								ctx.DrawImage(bitmapImage, scaledRangeText);
								ctx.Pop();
							}
							else if (!isPreviewMode)
							{
								DiagramElement.DrawIcon(ctx, scaledRect, Opacity);
							}
							// Removes the clip pushed above; the opacity pushes are popped inside
							// their own branches.
							ctx.Pop();
						}
					}
					// Per-item edit overlays, drawn after the item's content so they sit on top of
					// it.
					if ((isPreviewMode ? 1 : 0) == ValueTable.Get(22380) && isEditMode)
					{
						if ((int)dragKind == ValueTable.Get(22384) || (int)dragKind == ValueTable.Get(22388))
						{
							if (HighlightIndex == index)
							{
								DrawBorder(ctx, scaledRect);
							}
						}
						if ((int)dragKind == ValueTable.Get(22392) && HighlightIndex == index)
						{
							// A fixed rectangle is combined with the highlighted item's frame,
							// using a mode from the table, and filled with a table colour before
							// the crop handles are drawn around the full image rect.
							Geometry mask = new RectangleGeometry(new Rect(ValueTable.GetDouble(22396), ValueTable.GetDouble(22404), ValueTable.GetDouble(22412), ValueTable.GetDouble(22420)));
							Geometry actualMask = new RectangleGeometry(scaledRect);
							Geometry combinedMask = new CombinedGeometry((GeometryCombineMode)ValueTable.Get(22428), mask, actualMask);
							ctx.DrawGeometry(new SolidColorBrush(new RgbaColor(ValueTable.GetDouble(22432), ValueTable.GetDouble(22440), ValueTable.GetDouble(22448), ValueTable.GetDouble(22456)).MediaColor), null, combinedMask);
							DrawHighlight(ctx, scaledRangeText);
							DrawMarkerEllipses(ctx, scaledRangeText);
						}
					}
					// The loop's start and step both come from the table rather than being fixed
					// at 0 and 1.
					index += ValueTable.Get(22464);
				}
				// Element-wide overlays are drawn after all items, so they lie above every image.
				if ((isPreviewMode ? 1 : 0) == ValueTable.Get(22468) && isEditMode)
				{
					if ((((int)dragKind == ValueTable.Get(22472) ? ValueTable.Get(22480) : ((int)dragKind == ValueTable.Get(22476) ? 1 : 0)) & (isEditMode ? 1 : 0)) != 0)
					{
						DrawHighlight(ctx, bounds);
					}
					if ((int)dragKind == ValueTable.Get(22484))
					{
						DrawMarker(ctx, bounds);
						DrawMarkerEllipses(ctx, bounds);
						DrawInnerRectangles(ctx, bounds);
					}
				}
				ctx.Pop();
			}
			// The visual is added even when Items is empty, carrying only the overlays.
			objVisual.Children.Add(drawingvisual);
		}

		public override void CopyStateTo(DiagramElement target)
		{
			// Base state is copied first; the target's own items are then discarded and replaced
			// with clones, and the casts throw InvalidCastException if target is not an
			// ImageSeries.
			base.CopyStateTo(target);
			((ImageSeries)target).Items.Clear();
			foreach (Viewport range in Items)
			{
				((ImageSeries)target).Items.Add(range.Clone());
			}
			((ImageSeries)target).Scale = Scale;
			((ImageSeries)target).HighlightIndex = HighlightIndex;
		}

		public override void Update(Point2 position, double itemActualWidth, double itemActualHeight, Measurement measurement)
		{
			// The highlight changes only when the returned index passes the table threshold;
			// otherwise it keeps its old value.
			int hitIndex = FindHitIndex(position, itemActualWidth, itemActualHeight, measurement);
			if (hitIndex >= ValueTable.Get(22488))
			{
				HighlightIndex = hitIndex;
			}
		}

		public override Grade ResolveTarget(Point2 position, double itemActualWidth, double itemActualHeight, Measurement measurement, DragKind dragKind)
		{
			Transform matrixTransform = BuildTransform(itemActualWidth, itemActualHeight);
			// The point is mapped back through the inverse transform into the same space Render
			// draws in, so it can be tested against the same shapes.
			Point point = matrixTransform.Inverse.Transform(DiagramElement.ToScreenPoint(position, itemActualWidth, itemActualHeight));
			Rectangle2 itemBounds = GetBounds(itemActualWidth, itemActualHeight, measurement);
			Rect bounds = new Rect(itemBounds.X, -(itemBounds.Y + itemBounds.Height), itemBounds.Width, itemBounds.Height);
			double minGap = ComputeMinGap(itemBounds, itemActualWidth, itemActualHeight);
			// Inner rectangles are tested first, then marker ellipses, then the corner ellipse;
			// the first shape containing the point wins, so earlier shapes take precedence where
			// they overlap.
			if ((int)dragKind == ValueTable.Get(22492))
			{
				List<Geometry> innerRectangles = BuildInnerRectangles(bounds);
				for (int index = ValueTable.Get(22496); index < innerRectangles.Count; index += ValueTable.Get(22528))
				{
					Geometry innerRectangle = innerRectangles[index];
					if (innerRectangle.FillContains(point))
					{
						// Index 0 is compared directly and the rest against table values; a hit
						// whose index matches none of them lets the search continue.
						if (index == 0)
						{
							return (Grade)ValueTable.Get(22500);
						}
						if (index == ValueTable.Get(22504))
						{
							return (Grade)ValueTable.Get(22508);
						}
						if (index == ValueTable.Get(22512))
						{
							return (Grade)ValueTable.Get(22516);
						}
						if (index == ValueTable.Get(22520))
						{
							return (Grade)ValueTable.Get(22524);
						}
					}
				}
				List<EllipseGeometry> markerEllipses = BuildMarkerEllipses(bounds);
				for (int index = ValueTable.Get(22532); index < markerEllipses.Count; index += ValueTable.Get(22564))
				{
					EllipseGeometry markerEllipse = markerEllipses[index];
					if (markerEllipse.FillContains(point))
					{
						if (index == 0)
						{
							return (Grade)ValueTable.Get(22536);
						}
						if (index == ValueTable.Get(22540))
						{
							return (Grade)ValueTable.Get(22544);
						}
						if (index == ValueTable.Get(22548))
						{
							return (Grade)ValueTable.Get(22552);
						}
						if (index == ValueTable.Get(22556))
						{
							return (Grade)ValueTable.Get(22560);
						}
					}
				}
				EllipseGeometry cornerEllipse = CreateCornerEllipse(bounds);
				if (cornerEllipse.FillContains(point))
				{
					return (Grade)ValueTable.Get(22568);
				}
			}
			else if ((int)dragKind == ValueTable.Get(22572))
			{
				// In crop mode the handles surround the highlighted item's full image rect, the
				// same rect Render passes to DrawMarkerEllipses for that item.
				Rectangle2 scaledRange = HighlightedItem.Inflate(itemBounds, minGap);
				Rectangle2 clippedRange = DiagramElement.GetFullImageBounds(scaledRange, HighlightedItem.Notes);
				Rect scaledRangeText = DiagramElement.GetFlippedRect(clippedRange);
				List<EllipseGeometry> markerEllipses = BuildMarkerEllipses(scaledRangeText);
				for (int index = ValueTable.Get(22576); index < markerEllipses.Count; index += ValueTable.Get(22608))
				{
					EllipseGeometry markerEllipse = markerEllipses[index];
					if (markerEllipse.FillContains(point))
					{
						if (index == 0)
						{
							return (Grade)ValueTable.Get(22580);
						}
						if (index == ValueTable.Get(22584))
						{
							return (Grade)ValueTable.Get(22588);
						}
						if (index == ValueTable.Get(22592))
						{
							return (Grade)ValueTable.Get(22596);
						}
						if (index == ValueTable.Get(22600))
						{
							return (Grade)ValueTable.Get(22604);
						}
					}
				}
			}
			// Returned when no shape contains the point or the drag kind matches neither branch.
			return (Grade)ValueTable.Get(22612);
		}

		/// <summary>
		/// Starts from a table value and lowers it to the smallest scaled width or height of any
		/// item, then applies Scale: bounds 200x100 with item areas 0.5x0.4 and 0.25x0.8 give sides
		/// 100, 40, 50 and 80, so 40 times Scale 0.1 is 4. With no items the table start value
		/// times Scale is returned.
		/// </summary>
		public double ComputeMinGap(Rectangle2 bounds, double itemActualWidth, double itemActualHeight)
		{
			double minGap = ValueTable.GetDouble(22616);
			foreach (Viewport range in Items)
			{
				double width = bounds.Width * range.Area.Width;
				double height = bounds.Height * range.Area.Height;
				if (minGap > width)
				{
					minGap = width;
				}
				if (minGap > height)
				{
					minGap = height;
				}
			}
			return Scale * minGap;
		}

		public int FindHitIndex(Point2 position, double itemActualWidth, double itemActualHeight, Measurement measurement)
		{
			Rectangle2 itemBounds = GetBounds(itemActualWidth, itemActualHeight, measurement);
			double minGap = ComputeMinGap(itemBounds, itemActualWidth, itemActualHeight);
			Transform matrixTransform = BuildTransform(itemActualWidth, itemActualHeight);
			int index = ValueTable.Get(22624);
			while (index < Items.Count)
			{
				Point point = matrixTransform.Inverse.Transform(DiagramElement.ToScreenPoint(position, itemActualWidth, itemActualHeight));
				Viewport currentRange = Items[index];
				// The first item in list order whose inflated frame contains the point is
				// returned, so overlapping items resolve to the earlier one.
				if (currentRange.HitTest(itemBounds, minGap, point))
				{
					return index;
				}
				index += ValueTable.Get(22628);
			}
			return ValueTable.Get(22632);
		}

		public override void OnCropDrag(Point2 startPosition, Point2 previousPosition, Point2 currentPosition, double itemActualWidth, double itemActualHeight, Measurement measurement, MouseEventArgs e, DiagramElement target, Grade grade)
		{
			Transform matrixTransform = BuildTransform(itemActualWidth, itemActualHeight);
			Point startPoint = matrixTransform.Inverse.Transform(DiagramElement.ToScreenPoint(startPosition, itemActualWidth, itemActualHeight));
			Point previousPoint = matrixTransform.Inverse.Transform(DiagramElement.ToScreenPoint(previousPosition, itemActualWidth, itemActualHeight));
			Point currentPoint = matrixTransform.Inverse.Transform(DiagramElement.ToScreenPoint(currentPosition, itemActualWidth, itemActualHeight));
			// After the inverse transform the y values are negated back to the bottom-up Point2
			// convention used by Rectangle2 and UpdateViewport.
			startPosition = new Point2(startPoint.X, -startPoint.Y);
			previousPosition = new Point2(previousPoint.X, -previousPoint.Y);
			currentPosition = new Point2(currentPoint.X, -currentPoint.Y);
			Rectangle2 itemBounds = GetBounds(itemActualWidth, itemActualHeight, measurement);
			double minGap = ComputeMinGap(itemBounds, itemActualWidth, itemActualHeight);
			// Rectangles come from the target's highlighted item, while both the target's and this
			// element's highlighted Notes are handed to UpdateViewport.
			Rectangle2 scaledRange = ((ImageSeries)target).HighlightedItem.Inflate(itemBounds, minGap);
			Rectangle2 clippedRange = DiagramElement.GetFullImageBounds(scaledRange, ((ImageSeries)target).HighlightedItem.Notes);
			UpdateViewport(startPosition, previousPosition, currentPosition, itemActualWidth, itemActualHeight, measurement, e, target, grade, scaledRange, clippedRange, ((ImageSeries)target).HighlightedItem.Notes, HighlightedItem.Notes);
		}

		public override Dictionary<object, object> WriteState(Dictionary<object, object> saveObject, bool isPreviewMode)
		{
			base.WriteState(saveObject, isPreviewMode);
			ArrayList ranges = new ArrayList();
			foreach (Viewport range in Items)
			{
				// Each Viewport writes its own dictionary and receives the same preview flag.
				ranges.Add(range.ToDictionary(isPreviewMode));
			}
			saveObject[ResourceStrings.Resolve(27403)] = ranges;
			saveObject[ResourceStrings.Resolve(27412)] = Scale;
			saveObject[ResourceStrings.Resolve(27421)] = HighlightIndex;
			return saveObject;
		}

		public override void ReadState(Dictionary<object, object> saveObject)
		{
			base.ReadState(saveObject);
			Items.Clear();
			// A missing key makes the Dictionary indexer throw KeyNotFoundException, and the cast
			// expects the parsed JSON array; a JSON null leaves Items empty.
			JArray ranges = (JArray)saveObject[ResourceStrings.Resolve(27403)];
			if (ranges != null)
			{
				foreach (JObject o in ranges)
				{
					Viewport range = new Viewport();
					range.ReadFrom(((JToken)o).ToObject<Dictionary<object, object>>());
					Items.Add(range);
				}
			}
			Scale = Convert.ToDouble(saveObject[ResourceStrings.Resolve(27412)]);
			// Json.NET parses integers as long, so the boxed value is unboxed to long before
			// narrowing; a boxed int here would throw InvalidCastException.
			HighlightIndex = (int)(long)saveObject[ResourceStrings.Resolve(27421)];
		}
	}
}
