/*
 * Holds an ordered list of drawing objects with their selection and drag state, and turns mouse
 * presses, moves and releases into selection changes, moves, resizes, rotations and crop drags on
 * those objects. Shape centers and sizes are fractions of the sheet's pixel width and height,
 * while pointer points and bounds are in pixels measured up from the bottom edge. OnMouseDown
 * hit-tests and takes snapshots of the pressed state, OnMouseMove applies changes relative to
 * those snapshots with optional snapping that sets guide flags, and EndDrag clears that state.
 * Render then draws the shapes, their overlays and any guides the flags call for. ToDictionary and
 * FromDictionary carry the shapes and most of the state to and from a keyed form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App
{
	/// <summary>
	/// One sheet's content and interaction state. Every field is public, and the mouse handlers,
	/// Render and the serializers all read and write the same fields, so the order of calls
	/// matters: a press sets the snapshots that later moves depend on.
	/// </summary>
	public class DrawingSheet
	{
		/// <summary>
		/// Kept in paint order: Render draws index 0 first, so the last entry is on top, and every
		/// hit test walks from the end for that reason. SelectedIndices and DragOrigins hold
		/// positions in this list, so inserting or removing an entry changes what they point at.
		/// </summary>
		public List<DrawingObject> Shapes;

		/// <summary>
		/// When this is Double, DrawBackground fills the sheet with BackgroundColor; any other
		/// value leaves that fill out.
		/// </summary>
		public ViewMode Mode;

		public NormalizedColor BackgroundColor;

		/// <summary>
		/// Used as the alpha of the background fill in place of BackgroundColor's own alpha.
		/// </summary>
		public double BackgroundOpacity;

		/// <summary>
		/// Sorted, so Min is the lowest selected index; when exactly one index is selected,
		/// SelectedShape and the single-selection code read it through Min.
		/// </summary>
		public SortedSet<int> SelectedIndices;

		/// <summary>
		/// Selection state that the mouse handlers switch between: Draft goes with an empty index
		/// set, Low with one index, Medium with several, and High is entered only from Low through
		/// BeginCrop.
		/// </summary>
		public QualityLevel Selection;

		/// <summary>
		/// The handle grabbed at the last press, or None. OnMouseMove uses it to choose between
		/// rotating, resizing, handle dragging and plain moving.
		/// </summary>
		public HitRegion ActiveHandle;

		/// <summary>
		/// Copy of the selected shape taken when cropping starts; CancelCrop restores the shape
		/// from it.
		/// </summary>
		public DrawingObject CropSnapshot;

		/// <summary>
		/// Copy of the single selected shape at the press. Moves and resizes are computed from this
		/// copy and the press point rather than from the last frame, so rounding does not build up
		/// over a drag.
		/// </summary>
		public DrawingObject DragSnapshot;

		/// <summary>
		/// The selected shape's RotationStep at the moment a handle was pressed; a rotation drag
		/// adds the pointer's swept angle to this base.
		/// </summary>
		public int StoredRotation;

		/// <summary>
		/// Copy of each selected shape at the press, keyed by its index; a group move adds the same
		/// offset to every copy's center.
		/// </summary>
		public Dictionary<int, DrawingObject> DragOrigins;

		/// <summary>
		/// Pointer point at the last press, in pixels with y measured up from the bottom.
		/// </summary>
		public Vector2D PressPoint = new Vector2D(0, 0);

		public Vector2D PreviousPoint = new Vector2D(0, 0);

		public Vector2D CurrentPoint = new Vector2D(0, 0);

		/// <summary>
		/// Pixel bounds of the multi-selection at the press; group moves shift and snap this box
		/// and then apply the same shift to every member.
		/// </summary>
		public Bounds GroupBounds = new Bounds(0, 0, 0, 0);

		/// <summary>
		/// The seven flags below record which snaps happened during the current pointer move.
		/// Render reads them to decide whether to draw guides, and every press, move and release
		/// resets them first.
		/// </summary>
		public bool SnappedToGuideX;

		public bool SnappedToGuideY;

		public bool LeftEdgeSnapped;

		public bool RightEdgeSnapped;

		public bool TopEdgeSnapped;

		public bool BottomEdgeSnapped;

		public bool AlignedToGuide;

		/// <summary>
		/// A new sheet has no shapes and no selection, and an opaque white background that is drawn
		/// because Mode starts as Double.
		/// </summary>
		public DrawingSheet()
		{
			Shapes = new List<DrawingObject>();
			Mode = ViewMode.Double;
			BackgroundColor = new NormalizedColor(1.0, 1.0, 1.0, 1.0);
			BackgroundOpacity = 1.0;
			Selection = QualityLevel.Draft;
			ActiveHandle = HitRegion.None;
			SelectedIndices = new SortedSet<int>();
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			LeftEdgeSnapped = false;
			RightEdgeSnapped = false;
			TopEdgeSnapped = false;
			BottomEdgeSnapped = false;
			AlignedToGuide = false;
		}

		/// <summary>
		/// Copies only the content: each shape is cloned, and mode and background are carried over.
		/// Selection, handle, snapshots and pointer points keep the defaults of a new sheet.
		/// </summary>
		public DrawingSheet CloneShapes()
		{
			DrawingSheet sheet = new DrawingSheet();
			foreach (DrawingObject shape in Shapes)
			{
				sheet.Shapes.Add(shape.Clone());
			}
			sheet.Mode = Mode;
			sheet.BackgroundColor = BackgroundColor;
			sheet.BackgroundOpacity = BackgroundOpacity;
			return sheet;
		}

		/// <summary>
		/// Full copy that also carries selection, handle and pointer state. Each snapshot and drag
		/// origin is cloned, so dragging on the copy leaves this sheet's snapshots unchanged; a
		/// null snapshot stays null.
		/// </summary>
		public DrawingSheet Clone()
		{
			DrawingSheet sheet = new DrawingSheet();
			foreach (DrawingObject shape in Shapes)
			{
				sheet.Shapes.Add(shape.Clone());
			}
			sheet.Mode = Mode;
			sheet.BackgroundColor = BackgroundColor;
			sheet.BackgroundOpacity = BackgroundOpacity;
			// The constructor already created an empty set; clearing it again keeps the copy exact
			// whatever the constructor adds.
			sheet.SelectedIndices.Clear();
			foreach (int item in SelectedIndices)
			{
				sheet.SelectedIndices.Add(item);
			}
			sheet.Selection = Selection;
			sheet.ActiveHandle = ActiveHandle;
			if (CropSnapshot != null)
			{
				sheet.CropSnapshot = CropSnapshot.Clone();
			}
			else
			{
				sheet.CropSnapshot = null;
			}
			if (DragSnapshot != null)
			{
				sheet.DragSnapshot = DragSnapshot.Clone();
			}
			else
			{
				sheet.DragSnapshot = null;
			}
			if (DragOrigins != null)
			{
				// A new dictionary with cloned values, so the copy never shares drag origins with
				// this sheet.
				sheet.DragOrigins = new Dictionary<int, DrawingObject>();
				foreach (KeyValuePair<int, DrawingObject> origin in DragOrigins)
				{
					sheet.DragOrigins[origin.Key] = origin.Value.Clone();
				}
			}
			else
			{
				sheet.DragOrigins = null;
			}
			sheet.StoredRotation = StoredRotation;
			// These four are assigned directly, the same way shapes are given to the new sheet.
			sheet.PressPoint = PressPoint;
			sheet.PreviousPoint = PreviousPoint;
			sheet.CurrentPoint = CurrentPoint;
			sheet.GroupBounds = GroupBounds;
			return sheet;
		}

		/// <summary>
		/// Returns the one selected shape only while Selection is Low or High and exactly one index
		/// is held; with several indices, none, or an empty list it returns null, so callers in the
		/// multi-selection path must not use it.
		/// </summary>
		public DrawingObject SelectedShape
		{
			get
			{
				if (Selection == QualityLevel.Low || Selection == QualityLevel.High)
				{
					if (SelectedIndices.Count == 1 && Shapes.Count > 0)
					{
						return Shapes[SelectedIndices.Min];
					}
					return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Gives null when nothing is selected, a fixed label for several shapes, and the shape's
		/// GetName for one. The single case reads SelectedShape and calls a method on it, so
		/// Selection and the index set must agree.
		/// </summary>
		public string DescribeSelection()
		{
			if (Selection == QualityLevel.Draft)
			{
				return null;
			}
			if (Selection == QualityLevel.Medium)
			{
				return "Selected: Multiple Drawing Objects";
			}
			if (Selection == QualityLevel.Low || Selection == QualityLevel.High)
			{
				return "Selected: " + SelectedShape.GetName();
			}
			return null;
		}

		/// <summary>
		/// Draws the background, then every shape into a clipped child visual, and, unless
		/// exporting, each shape's overlay pass, the group outline, the rotation readout and the
		/// snap guides. The progress range is split evenly across shapes: with progressStart 0.2,
		/// progressRange 0.6 and 3 shapes, the step is 0.2 and shape 2 reports from 0.6 over a span
		/// of 0.2.
		/// </summary>
		public void Render(ContainerVisual container, double width, double height, Viewport viewport, bool forExport, double progressStart, double progressRange, BackgroundWorker worker, DesignProject project)
		{
			DrawBackground(container, width, height, forExport);
			// With no shapes only the background is drawn; overlays, the rotation text and the
			// guides are skipped as well.
			if (Shapes.Count <= 0)
			{
				return;
			}
			double progressStep = progressRange / Shapes.Count;
			ContainerVisual containerVisual = new ContainerVisual();
			// Clipping to the sheet hides shape content that lies outside it; the overlay pass
			// below goes into the outer container and is not clipped.
			containerVisual.Clip = new RectangleGeometry(new Rect(0.0, 0.0, width, height));
			for (int i = 0; i < Shapes.Count; i++)
			{
				DrawingObject shape = Shapes[i];
				// Unselected shapes are drawn in the Draft state, and selected ones in the sheet's
				// current Selection state.
				QualityLevel state = QualityLevel.Draft;
				if (SelectedIndices.Contains(i))
				{
					state = Selection;
				}
				shape.Render(containerVisual, width, height, viewport, forExport, false, state, progressStart + i * progressStep, progressStep, worker, project);
			}
			container.Children.Add(containerVisual);
			if (!forExport)
			{
				// Second pass with the overlay flag set and no progress reporting, so every
				// overlay lies above all shape content.
				for (int j = 0; j < Shapes.Count; j++)
				{
					DrawingObject overlayShape = Shapes[j];
					QualityLevel overlayState = QualityLevel.Draft;
					if (SelectedIndices.Contains(j))
					{
						overlayState = Selection;
					}
					overlayShape.Render(container, width, height, viewport, forExport, true, overlayState, 0.0, 0.0, null, project);
				}
				if (Selection == QualityLevel.Medium)
				{
					Bounds selectionBounds = GetSelectionBounds(width, height, viewport);
					// Bounds keep y from the bottom; the screen rectangle puts its top at height
					// minus the box's top. For height 600 and a box with Y 100 and Height 50, the
					// rectangle starts at 450.
					Rect rect = new Rect(selectionBounds.X, height - (selectionBounds.Y + selectionBounds.Height), selectionBounds.Width, selectionBounds.Height);
					DrawingVisual drawingVisual = new DrawingVisual();
					using (DrawingContext drawingContext = drawingVisual.RenderOpen())
					{
						// Thin black dashes, 8 on and 6 off, trace the multi-selection box.
						Pen pen = new Pen(new SolidColorBrush(new NormalizedColor(0.0, 0.0, 0.0, 1.0).MediaColor), 0.5);
						pen.DashStyle = new DashStyle();
						pen.DashStyle.Dashes = new DoubleCollection();
						pen.DashStyle.Dashes.Add(8.0);
						pen.DashStyle.Dashes.Add(6.0);
						drawingContext.DrawRectangle(null, pen, rect);
					}
					container.Children.Add(drawingVisual);
				}
			}
			// Shows the selected shape's RotationStep beside the pointer while the ResizeTopLeft
			// handle is held, which OnMouseMove handles as rotation. The text sits 25 px right of
			// and 10 px above the pointer after flipping y to the screen.
			if (!forExport && ActiveHandle == HitRegion.ResizeTopLeft)
			{
				string angleText = SelectedShape.RotationStep + "°";
				DrawingVisual drawingVisual = new DrawingVisual();
				using (DrawingContext drawingContext = drawingVisual.RenderOpen())
				{
					FormattedText formattedText = new FormattedText(angleText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Verdana"), 15.0, Brushes.Black);
					drawingContext.DrawText(formattedText, new Point(CurrentPoint.X + 25.0, height - CurrentPoint.Y - 10.0));
				}
				container.Children.Add(drawingVisual);
			}
			// Single-selection guides need at least one snap flag, a selected shape and Selection
			// Low; High does not get them.
			if (!forExport && (SnappedToGuideX || SnappedToGuideY || LeftEdgeSnapped || RightEdgeSnapped || TopEdgeSnapped || BottomEdgeSnapped || AlignedToGuide) && SelectedShape != null && Selection == QualityLevel.Low)
			{
				DrawSingleSelectionGuides(container, width, height, viewport);
			}
			// Group guides show only for the two center-axis flags that SnapToGuides sets.
			if (!forExport && (SnappedToGuideX || SnappedToGuideY) && Selection == QualityLevel.Medium)
			{
				DrawMultiSelectionGuides(container, width, height, viewport);
			}
		}

		/// <summary>
		/// Draws blue dashed lines wherever the single selected shape lies exactly on a sheet edge
		/// or center line or lines up with another shape, and outlines both shapes in green for
		/// each shape that lines up. The 0.1 px tolerance is far tighter than the 5 px snap
		/// distance, so lines appear only after snapping has placed the shape.
		/// </summary>
		public void DrawSingleSelectionGuides(ContainerVisual container, double width, double height, Viewport viewport)
		{
			DrawingVisual drawingVisual = new DrawingVisual();
			using (DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				Pen pen = new Pen(new SolidColorBrush(new NormalizedColor(0.0, 0.0, 1.0, 1.0).MediaColor), 0.5);
				pen.DashStyle = new DashStyle();
				pen.DashStyle.Dashes = new DoubleCollection();
				pen.DashStyle.Dashes.Add(5.0);
				pen.DashStyle.Dashes.Add(3.0);
				// Lets the loop skip the selected shape itself.
				int selectedIndex = SelectedIndices.Min;
				// Extra length of the alignment lines past both shapes, as a fraction of the
				// sheet: 0.2 on an 800 px wide sheet is 160 px.
				double overhang = 0.2;
				Bounds selectedSize = SelectedShape.GetBounds(width, height, viewport);
				// GetBounds supplies the size, and the box is re-centered on the shape's center. A
				// center of 0.5 on an 800 px sheet with a 200 px wide box gives X 300.
				Bounds selectedBounds = new Bounds(SelectedShape.CenterX * width - 0.5 * selectedSize.Width, SelectedShape.CenterY * height - 0.5 * selectedSize.Height, selectedSize.Width, selectedSize.Height);
				Rect selectedRect = new Rect(selectedBounds.X, height - (selectedBounds.Y + selectedBounds.Height), selectedBounds.Width, selectedBounds.Height);
				// The sheet-wide lines run 3000 px past each side so that they reach beyond the
				// visible area.
				if (Math.Abs(0.0 - selectedBounds.X) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(0.0, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(0.0, height + 3000.0), width, height));
				}
				if (Math.Abs(width - (selectedBounds.X + selectedBounds.Width)) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(width, height + 3000.0), width, height));
				}
				if (Math.Abs(0.0 - selectedBounds.Y) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, 0.0), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, 0.0), width, height));
				}
				if (Math.Abs(height - (selectedBounds.Y + selectedBounds.Height)) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, height), width, height));
				}
				// Center checks turn the fractional gap into pixels: a CenterX of 0.5001 on an 800
				// px sheet gives 0.08 px, which is below 0.1, so the line is drawn.
				if (Math.Abs(SelectedShape.CenterX - 0.5) * width < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(0.5 * width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(0.5 * width, height + 3000.0), width, height));
				}
				if (Math.Abs(SelectedShape.CenterY - 0.5) * height < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, 0.5 * height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, 0.5 * height), width, height));
				}
				// Compares against every other shape, topmost first; each aligned shape gets its
				// own lines and highlight.
				for (int index = Shapes.Count - 1; index >= 0; index--)
				{
					if (index == selectedIndex)
					{
						continue;
					}
					DrawingObject other = Shapes[index];
					// The span covered by both centers. Lines for this pair reach from below the
					// lower one to above the higher one by the overhang.
					double minY = SelectedShape.CenterY < other.CenterY ? SelectedShape.CenterY : other.CenterY;
					double maxY = SelectedShape.CenterY > other.CenterY ? SelectedShape.CenterY : other.CenterY;
					double minX = SelectedShape.CenterX < other.CenterX ? SelectedShape.CenterX : other.CenterX;
					double maxX = SelectedShape.CenterX > other.CenterX ? SelectedShape.CenterX : other.CenterX;
					Bounds otherSize = other.GetBounds(width, height, viewport);
					Bounds otherBounds = new Bounds(other.CenterX * width - 0.5 * otherSize.Width, other.CenterY * height - 0.5 * otherSize.Height, otherSize.Width, otherSize.Height);
					Rect otherRect = new Rect(otherBounds.X, height - (otherBounds.Y + otherBounds.Height), otherBounds.Width, otherBounds.Height);
					bool aligned = false;
					if (Math.Abs(SelectedShape.CenterX - other.CenterX) * width < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(SelectedShape.CenterX * width, (minY - overhang) * height), width, height), DrawingObject.FlipToScreen(new Vector2D(SelectedShape.CenterX * width, (maxY + overhang) * height), width, height));
						aligned = true;
					}
					if (Math.Abs(SelectedShape.CenterY - other.CenterY) * height < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((minX - overhang) * width, SelectedShape.CenterY * height), width, height), DrawingObject.FlipToScreen(new Vector2D((maxX + overhang) * width, SelectedShape.CenterY * height), width, height));
						aligned = true;
					}
					// The selected shape's height as a fraction of the sheet, found by one of
					// three rules. Width-scaled shapes take it from the width: width 800, factor
					// 0.3, ScaleDivisor 2 and height 600 give 800 × 0.3 / 2 / 600 = 0.2. The
					// Screen kind asks its text block for a pixel height, and any other kind uses
					// HeightScaleFactor directly.
					double selectedHeight;
					if (SelectedShape.IsScaledByWidth)
					{
						selectedHeight = width * SelectedShape.WidthScaleFactor / SelectedShape.ScaleDivisor / height;
					}
					else if (SelectedShape.Kind == BlendMode.Screen)
					{
						selectedHeight = ((TextBlockElement)SelectedShape).ComputeHeight(width, height, viewport) / height;
					}
					else
					{
						selectedHeight = SelectedShape.HeightScaleFactor;
					}
					double otherHeight;
					if (other.IsScaledByWidth)
					{
						otherHeight = width * other.WidthScaleFactor / other.ScaleDivisor / height;
					}
					else if (other.Kind == BlendMode.Screen)
					{
						otherHeight = ((TextBlockElement)other).ComputeHeight(width, height, viewport) / height;
					}
					else
					{
						otherHeight = other.HeightScaleFactor;
					}
					// Edge checks only make sense for axis-aligned boxes, so both shapes must be
					// unrotated; center checks above apply to rotated shapes too.
					if (SelectedShape.IsUnrotated() && other.IsUnrotated())
					{
						// The left edges here come from WidthScaleFactor, while the check two
						// steps later compares the pixel boxes from GetBounds. Both are tested, so
						// a match on either rule draws a line.
						if (Math.Abs(SelectedShape.CenterX - 0.5 * SelectedShape.WidthScaleFactor - (other.CenterX - 0.5 * other.WidthScaleFactor)) * width < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((SelectedShape.CenterX - 0.5 * SelectedShape.WidthScaleFactor) * width, (minY - overhang) * height), width, height), DrawingObject.FlipToScreen(new Vector2D((SelectedShape.CenterX - 0.5 * SelectedShape.WidthScaleFactor) * width, (maxY + overhang) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(SelectedShape.CenterX + 0.5 * SelectedShape.WidthScaleFactor - (other.CenterX + 0.5 * other.WidthScaleFactor)) * width < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((SelectedShape.CenterX + 0.5 * SelectedShape.WidthScaleFactor) * width, (minY - overhang) * height), width, height), DrawingObject.FlipToScreen(new Vector2D((SelectedShape.CenterX + 0.5 * SelectedShape.WidthScaleFactor) * width, (maxY + overhang) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(otherBounds.X - selectedBounds.X) < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(selectedBounds.X, (minY - overhang) * height), width, height), DrawingObject.FlipToScreen(new Vector2D(selectedBounds.X, (maxY + overhang) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(otherBounds.X + otherBounds.Width - (selectedBounds.X + selectedBounds.Width)) < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(selectedBounds.X + selectedBounds.Width, (minY - overhang) * height), width, height), DrawingObject.FlipToScreen(new Vector2D(selectedBounds.X + selectedBounds.Width, (maxY + overhang) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(SelectedShape.CenterY - 0.5 * selectedHeight - (other.CenterY - 0.5 * otherHeight)) * height < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((minX - overhang) * width, (SelectedShape.CenterY - 0.5 * selectedHeight) * height), width, height), DrawingObject.FlipToScreen(new Vector2D((maxX + overhang) * width, (SelectedShape.CenterY - 0.5 * selectedHeight) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(SelectedShape.CenterY + 0.5 * selectedHeight - (other.CenterY + 0.5 * otherHeight)) * height < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((minX - overhang) * width, (SelectedShape.CenterY + 0.5 * selectedHeight) * height), width, height), DrawingObject.FlipToScreen(new Vector2D((maxX + overhang) * width, (SelectedShape.CenterY + 0.5 * selectedHeight) * height), width, height));
							aligned = true;
						}
						if (Math.Abs(otherBounds.Y - selectedBounds.Y) < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((minX - overhang) * width, selectedBounds.Y), width, height), DrawingObject.FlipToScreen(new Vector2D((maxX + overhang) * width, selectedBounds.Y), width, height));
							aligned = true;
						}
						if (Math.Abs(otherBounds.Y + otherBounds.Height - (selectedBounds.Y + selectedBounds.Height)) < 0.1)
						{
							drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D((minX - overhang) * width, selectedBounds.Y + selectedBounds.Height), width, height), DrawingObject.FlipToScreen(new Vector2D((maxX + overhang) * width, selectedBounds.Y + selectedBounds.Height), width, height));
							aligned = true;
						}
					}
					// The green outline goes around both shapes at 2 px, once for each other shape
					// that lines up.
					if (aligned)
					{
						Pen highlightPen = new Pen(new SolidColorBrush(new NormalizedColor(0.0, 1.0, 0.0, 1.0).MediaColor), 2.0);
						drawingContext.DrawGeometry(null, highlightPen, new RectangleGeometry(otherRect));
						drawingContext.DrawGeometry(null, highlightPen, new RectangleGeometry(selectedRect));
					}
				}
			}
			container.Children.Add(drawingVisual);
		}

		/// <summary>
		/// Group counterpart of the single guides: it compares the multi-selection's union box with
		/// the sheet's edges and center lines and with each unselected shape, drawing full-length
		/// blue dashed lines at exact matches and green outlines around the group and the matched
		/// shape.
		/// </summary>
		public void DrawMultiSelectionGuides(ContainerVisual container, double width, double height, Viewport viewport)
		{
			DrawingVisual drawingVisual = new DrawingVisual();
			using (DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				Pen pen = new Pen(new SolidColorBrush(new NormalizedColor(0.0, 0.0, 1.0, 1.0).MediaColor), 0.5);
				pen.DashStyle = new DashStyle();
				pen.DashStyle.Dashes = new DoubleCollection();
				pen.DashStyle.Dashes.Add(5.0);
				pen.DashStyle.Dashes.Add(3.0);
				Bounds selectionBounds = GetSelectionBounds(width, height, viewport);
				Rect selectionRect = new Rect(selectionBounds.X, height - (selectionBounds.Y + selectionBounds.Height), selectionBounds.Width, selectionBounds.Height);
				// Sheet center is checked before the sheet edges, on both axes.
				if (Math.Abs(selectionBounds.X + 0.5 * selectionBounds.Width - 0.5 * width) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(0.5 * width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(0.5 * width, height + 3000.0), width, height));
				}
				if (Math.Abs(selectionBounds.X) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(0.0, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(0.0, height + 3000.0), width, height));
				}
				if (Math.Abs(selectionBounds.X + selectionBounds.Width - width) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(width, height + 3000.0), width, height));
				}
				if (Math.Abs(selectionBounds.Y + 0.5 * selectionBounds.Height - 0.5 * height) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, 0.5 * height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, 0.5 * height), width, height));
				}
				if (Math.Abs(selectionBounds.Y) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, 0.0), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, 0.0), width, height));
				}
				if (Math.Abs(selectionBounds.Y + selectionBounds.Height - height) < 0.1)
				{
					drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, height), width, height));
				}
				// Selected members are skipped so that the group is never compared with itself.
				for (int index = Shapes.Count - 1; index >= 0; index--)
				{
					if (SelectedIndices.Contains(index))
					{
						continue;
					}
					DrawingObject other = Shapes[index];
					Bounds otherSize = other.GetBounds(width, height, viewport);
					Bounds otherBounds = new Bounds(other.CenterX * width - 0.5 * otherSize.Width, other.CenterY * height - 0.5 * otherSize.Height, otherSize.Width, otherSize.Height);
					Rect otherRect = new Rect(otherBounds.X, height - (otherBounds.Y + otherBounds.Height), otherBounds.Width, otherBounds.Height);
					bool aligned = false;
					// Center matches are tested for any shape, but edge matches only for unrotated
					// ones, because a rotated shape's box from GetBounds does not follow its
					// edges.
					if (Math.Abs(selectionBounds.X + 0.5 * selectionBounds.Width - (otherBounds.X + 0.5 * otherBounds.Width)) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(otherBounds.X + 0.5 * otherBounds.Width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(otherBounds.X + 0.5 * otherBounds.Width, height + 3000.0), width, height));
						aligned = true;
					}
					if (other.IsUnrotated() && Math.Abs(selectionBounds.X - otherBounds.X) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(otherBounds.X, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(otherBounds.X, height + 3000.0), width, height));
						aligned = true;
					}
					if (other.IsUnrotated() && Math.Abs(selectionBounds.X + selectionBounds.Width - (otherBounds.X + otherBounds.Width)) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(otherBounds.X + otherBounds.Width, -3000.0), width, height), DrawingObject.FlipToScreen(new Vector2D(otherBounds.X + otherBounds.Width, height + 3000.0), width, height));
						aligned = true;
					}
					if (Math.Abs(selectionBounds.Y + 0.5 * selectionBounds.Height - (otherBounds.Y + 0.5 * otherBounds.Height)) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, otherBounds.Y + 0.5 * otherBounds.Height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, otherBounds.Y + 0.5 * otherBounds.Height), width, height));
						aligned = true;
					}
					if (other.IsUnrotated() && Math.Abs(selectionBounds.Y - otherBounds.Y) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, otherBounds.Y), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, otherBounds.Y), width, height));
						aligned = true;
					}
					if (other.IsUnrotated() && Math.Abs(selectionBounds.Y + selectionBounds.Height - (otherBounds.Y + otherBounds.Height)) < 0.1)
					{
						drawingContext.DrawLine(pen, DrawingObject.FlipToScreen(new Vector2D(-3000.0, otherBounds.Y + otherBounds.Height), width, height), DrawingObject.FlipToScreen(new Vector2D(width + 3000.0, otherBounds.Y + otherBounds.Height), width, height));
						aligned = true;
					}
					if (aligned)
					{
						Pen highlightPen = new Pen(new SolidColorBrush(new NormalizedColor(0.0, 1.0, 0.0, 1.0).MediaColor), 2.0);
						drawingContext.DrawGeometry(null, highlightPen, new RectangleGeometry(selectionRect));
						drawingContext.DrawGeometry(null, highlightPen, new RectangleGeometry(otherRect));
					}
				}
			}
			container.Children.Add(drawingVisual);
		}

		/// <summary>
		/// Lays a checkerboard under the sheet in the editor and, when Mode is Double, a solid fill
		/// of the background color. Export skips the checkerboard, so an export with any other Mode
		/// gets no background from here.
		/// </summary>
		public void DrawBackground(ContainerVisual container, double width, double height, bool forExport)
		{
			if (!forExport)
			{
				DrawingVisual drawingVisual = new DrawingVisual();
				using (DrawingContext drawingContext = drawingVisual.RenderOpen())
				{
					// Tiles are counted with extra margin and can overrun the sheet; the clip cuts
					// them off at its border.
					drawingContext.PushClip(new RectangleGeometry(new Rect(0.0, 0.0, width, height)));
					double tileSize = 10.0;
					// Five extra tiles on each axis cover the rounding-down in the cast: width 95
					// gives 9 + 5 = 14 columns.
					int columns = (int)(width / tileSize) + 5;
					int rows = (int)(height / tileSize) + 5;
					for (int row = 0; row < rows; row++)
					{
						for (int column = 0; column < columns; column++)
						{
							NormalizedColor tileColor;
							// A tile is white when row and column have the same parity and light
							// grey otherwise, so neighbors always differ.
							if (row % 2 == 0 && column % 2 == 0 || row % 2 == 1 && column % 2 == 1)
							{
								tileColor = new NormalizedColor(1.0, 1.0, 1.0, 1.0);
							}
							else
							{
								tileColor = new NormalizedColor(0.8, 0.8, 0.8, 1.0);
							}
							drawingContext.DrawRectangle(new SolidColorBrush(tileColor.MediaColor), null, new Rect(column * tileSize, row * tileSize, tileSize, tileSize));
						}
					}
				}
				container.Children.Add(drawingVisual);
			}
			if (Mode == ViewMode.Double)
			{
				DrawingVisual drawingVisual = new DrawingVisual();
				using (DrawingContext drawingContext = drawingVisual.RenderOpen())
				{
					// The fill takes its red, green and blue from BackgroundColor and its alpha
					// from BackgroundOpacity.
					drawingContext.DrawRectangle(new SolidColorBrush(new NormalizedColor(BackgroundColor.Red, BackgroundColor.Green, BackgroundColor.Blue, BackgroundOpacity).MediaColor), null, new Rect(0.0, 0.0, width, height));
				}
				container.Children.Add(drawingVisual);
			}
		}

		/// <summary>
		/// Returns the indices of every unlocked, visible shape that contains the point, topmost
		/// first, so the first entry is what the pointer is over. An empty list means the press was
		/// on empty space or only on locked or hidden shapes.
		/// </summary>
		public List<int> HitTestShapes(Vector2D point, double width, double height, Viewport viewport)
		{
			List<int> list = new List<int>();
			for (int index = Shapes.Count - 1; index >= 0; index--)
			{
				DrawingObject shape = Shapes[index];
				if (!shape.IsLocked && shape.IsVisible && shape.ContainsPoint(point, width, height, viewport))
				{
					list.Add(index);
				}
			}
			return list;
		}

		/// <summary>
		/// Reads the live keyboard state for either Control key; the event argument is not
		/// consulted.
		/// </summary>
		private bool IsControlPressed(MouseButtonEventArgs e)
		{
			if (!Keyboard.IsKeyDown(Key.LeftCtrl))
			{
				return Keyboard.IsKeyDown(Key.RightCtrl);
			}
			return true;
		}

		/// <summary>
		/// Handles a press according to the current Selection. It may change the selected set and
		/// state or grab a handle, then snapshots what later moves need: DragSnapshot for a single
		/// shape, and GroupBounds with DragOrigins for a group. All three pointer points start at
		/// the press so the first move measures from here.
		/// </summary>
		public void OnMouseDown(Vector2D point, double width, double height, Viewport viewport, MouseButtonEventArgs e)
		{
			PressPoint = new Vector2D(point.X, point.Y);
			PreviousPoint = new Vector2D(point.X, point.Y);
			CurrentPoint = new Vector2D(point.X, point.Y);
			bool controlPressed = IsControlPressed(e);
			// Nothing selected: a press on a shape selects the topmost one alone, and a press on
			// empty space keeps the selection empty.
			if (Selection == QualityLevel.Draft)
			{
				List<int> hits = HitTestShapes(point, width, height, viewport);
				if (hits.Count > 0)
				{
					SelectedIndices.Clear();
					SelectedIndices.Add(hits[0]);
					Selection = QualityLevel.Low;
					ActiveHandle = HitRegion.None;
					// The newly selected shape is told where it was pressed.
					SelectedShape.OnSelectedAt(point, width, height, viewport);
				}
				else
				{
					SelectedIndices.Clear();
					Selection = QualityLevel.Draft;
					ActiveHandle = HitRegion.None;
				}
			}
			else if (Selection == QualityLevel.Low)
			{
				DrawingObject shape = SelectedShape;
				// Handles of the selected shape take priority over selecting something else; if
				// one is hit, the selection stays as it is.
				HitRegion handle = shape.HitTestHandle(point, width, height, viewport, QualityLevel.Low);
				if (handle != HitRegion.None)
				{
					ActiveHandle = handle;
					// Rotation drags add to this stored value.
					StoredRotation = shape.RotationStep;
				}
				else
				{
					ActiveHandle = HitRegion.None;
					List<int> hits = HitTestShapes(point, width, height, viewport);
					if (hits.Count > 0)
					{
						// Without Control the hit shape replaces the selection. With Control,
						// pressing the selected shape again clears the selection, and pressing
						// another shape adds it and switches to Medium.
						if (!controlPressed)
						{
							SelectedIndices.Clear();
							SelectedIndices.Add(hits[0]);
							Selection = QualityLevel.Low;
							ActiveHandle = HitRegion.None;
							SelectedShape.OnSelectedAt(point, width, height, viewport);
						}
						else if (SelectedIndices.Min == hits[0])
						{
							SelectedIndices.Clear();
							Selection = QualityLevel.Draft;
							ActiveHandle = HitRegion.None;
						}
						else
						{
							SelectedIndices.Add(hits[0]);
							Selection = QualityLevel.Medium;
							ActiveHandle = HitRegion.None;
						}
					}
					else
					{
						SelectedIndices.Clear();
						Selection = QualityLevel.Draft;
						ActiveHandle = HitRegion.None;
					}
				}
			}
			else if (Selection == QualityLevel.High)
			{
				// While in High only the shape's handles react; a press elsewhere drops the handle
				// but never changes the selection or leaves this state.
				HitRegion cropHandle = SelectedShape.HitTestHandle(point, width, height, viewport, QualityLevel.High);
				if (cropHandle != HitRegion.None)
				{
					ActiveHandle = cropHandle;
				}
				else
				{
					ActiveHandle = HitRegion.None;
				}
			}
			else if (Selection == QualityLevel.Medium)
			{
				List<int> hits = HitTestShapes(point, width, height, viewport);
				if (hits.Count > 0)
				{
					// Control toggles the hit shape in or out of the group, and the state follows
					// the new count: more than one stays Medium, one drops to Low, none drops to
					// Draft. A press without Control on a shape already in the group keeps the
					// group so that it can be dragged.
					if (controlPressed)
					{
						if (SelectedIndices.Contains(hits[0]))
						{
							SelectedIndices.Remove(hits[0]);
						}
						else
						{
							SelectedIndices.Add(hits[0]);
						}
						if (SelectedIndices.Count > 1)
						{
							Selection = QualityLevel.Medium;
							ActiveHandle = HitRegion.None;
						}
						else if (SelectedIndices.Count == 1)
						{
							// Going from the group to one shape this way does not call
							// OnSelectedAt, unlike the other paths that select a single shape.
							Selection = QualityLevel.Low;
							ActiveHandle = HitRegion.None;
						}
						else
						{
							Selection = QualityLevel.Draft;
							ActiveHandle = HitRegion.None;
						}
					}
					else if (!SelectedIndices.Contains(hits[0]))
					{
						SelectedIndices.Clear();
						SelectedIndices.Add(hits[0]);
						Selection = QualityLevel.Low;
						ActiveHandle = HitRegion.None;
						SelectedShape.OnSelectedAt(point, width, height, viewport);
					}
				}
				else
				{
					SelectedIndices.Clear();
					Selection = QualityLevel.Draft;
					ActiveHandle = HitRegion.None;
				}
			}
			// Taken after the state change so it copies the shape that is selected now.
			if (SelectedShape != null)
			{
				DragSnapshot = SelectedShape.Clone();
			}
			if (Selection == QualityLevel.Medium)
			{
				// Captures the union box and a copy of each member so that OnMouseMove can move
				// the group from fixed starting points.
				GroupBounds = GetSelectionBounds(width, height, viewport);
				DragOrigins = new Dictionary<int, DrawingObject>();
				foreach (int item in SelectedIndices)
				{
					DragOrigins[item] = Shapes[item].Clone();
				}
			}
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			LeftEdgeSnapped = false;
			RightEdgeSnapped = false;
			BottomEdgeSnapped = false;
			TopEdgeSnapped = false;
			AlignedToGuide = false;
		}

		/// <summary>
		/// Union of the pixel boxes of the selected unrotated shapes, y up from the bottom. Rotated
		/// members are left out. Shapes at 100–200 by 50–150 and at 180–300 by 100–220 give
		/// Bounds(100, 50, 200, 170).
		/// </summary>
		public Bounds GetSelectionBounds(double width, double height, Viewport viewport)
		{
			// The large value starts left and bottom so that the first box replaces it; right and
			// top start at 0 for the same reason in the other direction.
			double left = 10000000.0;
			double right = 0.0;
			double bottom = 10000000.0;
			double top = 0.0;
			for (int index = Shapes.Count - 1; index >= 0; index--)
			{
				if (SelectedIndices.Contains(index))
				{
					DrawingObject shape = Shapes[index];
					if (shape.IsUnrotated())
					{
						Bounds size = shape.GetBounds(width, height, viewport);
						Bounds shapeBounds = new Bounds(shape.CenterX * width - 0.5 * size.Width, shape.CenterY * height - 0.5 * size.Height, size.Width, size.Height);
						if (left > shapeBounds.X)
						{
							left = shapeBounds.X;
						}
						if (right < shapeBounds.X + shapeBounds.Width)
						{
							right = shapeBounds.X + shapeBounds.Width;
						}
						if (bottom > shapeBounds.Y)
						{
							bottom = shapeBounds.Y;
						}
						if (top < shapeBounds.Y + shapeBounds.Height)
						{
							top = shapeBounds.Y + shapeBounds.Height;
						}
					}
				}
			}
			// If no unrotated member was found, or the union has no width or height, a zero box is
			// returned.
			if (right > left && top > bottom)
			{
				return new Bounds(left, bottom, right - left, top - bottom);
			}
			return new Bounds(0.0, 0.0, 0.0, 0.0);
		}

		/// <summary>
		/// Applies one pointer step. PreviousPoint takes the old CurrentPoint, the snap flags are
		/// cleared so guides reflect only this step, and then the current state and handle choose
		/// between rotating, resizing, handle dragging, moving, cropping or a group move. Draft
		/// ignores the move.
		/// </summary>
		public void OnMouseMove(Vector2D point, double width, double height, Viewport viewport, MouseEventArgs e, bool snapping)
		{
			PreviousPoint = new Vector2D(CurrentPoint.X, CurrentPoint.Y);
			CurrentPoint = new Vector2D(point.X, point.Y);
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			LeftEdgeSnapped = false;
			RightEdgeSnapped = false;
			BottomEdgeSnapped = false;
			TopEdgeSnapped = false;
			AlignedToGuide = false;
			if (Selection == QualityLevel.Draft)
			{
				return;
			}
			if (Selection == QualityLevel.Low)
			{
				DrawingObject shape = SelectedShape;
				// Rotation: the angle from the shape's pixel center to the press point, minus the
				// angle to the current point, is added to the rotation stored at the press. The
				// result is written as degrees into RotationStep.
				if (ActiveHandle == HitRegion.ResizeTopLeft)
				{
					Vector2D center = shape.CenterInPixels(width, height);
					double startAngle = CodeFormatter.AngleBetween(center, PressPoint);
					double currentAngle = CodeFormatter.AngleBetween(center, CurrentPoint);
					double angle = CodeFormatter.ToRadians(StoredRotation) + (startAngle - currentAngle);
					shape.RotationStep = CodeFormatter.ToDegrees(angle);
					return;
				}
				// These four handles resize with a locked aspect ratio through ResizeSelected,
				// which may set AlignedToGuide when it snaps.
				if (ActiveHandle == HitRegion.ResizeTop || ActiveHandle == HitRegion.ResizeTopRight || ActiveHandle == HitRegion.ResizeBottomRight || ActiveHandle == HitRegion.ResizeRight)
				{
					CodeFormatter.Log("Corner Dragged");
					AlignedToGuide = false;
					ResizeSelected(PressPoint, PreviousPoint, CurrentPoint, width, height, viewport, e, DragSnapshot, ActiveHandle, snapping);
					return;
				}
				if (ActiveHandle == HitRegion.Sweep || ActiveHandle == HitRegion.ResizeBottom || ActiveHandle == HitRegion.Extend || ActiveHandle == HitRegion.ResizeBottomLeft)
				{
					// The shape handles these four handles itself, given the other shapes and its
					// own index for snapping. When it reports a snap, each handle sets its own
					// edge flag: Sweep sets the top flag, ResizeBottom the right, Extend the
					// bottom and ResizeBottomLeft the left.
					bool snapped = SelectedShape.DragHandle(PressPoint, PreviousPoint, CurrentPoint, width, height, viewport, e, DragSnapshot, ActiveHandle, Shapes, SelectedIndices.Min, snapping);
					LeftEdgeSnapped = false;
					RightEdgeSnapped = false;
					TopEdgeSnapped = false;
					BottomEdgeSnapped = false;
					if (!snapped)
					{
						return;
					}
					if (ActiveHandle == HitRegion.Sweep)
					{
						TopEdgeSnapped = true;
					}
					else if (ActiveHandle == HitRegion.ResizeBottom)
					{
						RightEdgeSnapped = true;
					}
					else if (ActiveHandle == HitRegion.Extend)
					{
						BottomEdgeSnapped = true;
					}
					else if (ActiveHandle == HitRegion.ResizeBottomLeft)
					{
						LeftEdgeSnapped = true;
					}
					return;
				}
				if (ActiveHandle == HitRegion.None)
				{
					// A plain move turns the pixel offset from the press into sheet fractions and
					// adds it to the snapshot's center. On an 800 px wide sheet, a press at x 100
					// and a pointer at 180 give deltaX 0.1, so a snapshot center of 0.3 becomes
					// 0.4.
					double deltaX = (CurrentPoint.X - PressPoint.X) / width;
					double deltaY = (CurrentPoint.Y - PressPoint.Y) / height;
					// Without a snapshot from the press, the move does nothing.
					if (DragSnapshot != null)
					{
						double newX = DragSnapshot.CenterX + deltaX;
						double newY = DragSnapshot.CenterY + deltaY;
						Vector2D position = snapping ? SnapPoint(newX, newY, width, height, viewport) : new Vector2D(newX, newY);
						shape.CenterX = position.X;
						shape.CenterY = position.Y;
					}
				}
				return;
			}
			if (Selection == QualityLevel.High)
			{
				CodeFormatter.Log("Crop Dragged");
				// Crop dragging is left entirely to the shape, using the same press snapshot.
				SelectedShape.DragCrop(PressPoint, PreviousPoint, CurrentPoint, width, height, viewport, e, DragSnapshot, ActiveHandle);
				return;
			}
			if (Selection != QualityLevel.Medium)
			{
				return;
			}
			// The group move works in pixels: it shifts the pressed group box by the pointer
			// offset, snaps it when asked, and turns the resulting shift back into fractions for
			// every member. A box at X 100 dragged by 40 px on an 800 px sheet moves each member's
			// center by 0.05 unless snapping changes it.
			double offsetX = CurrentPoint.X - PressPoint.X;
			double offsetY = CurrentPoint.Y - PressPoint.Y;
			Bounds movedBounds = new Bounds(GroupBounds.X + offsetX, GroupBounds.Y + offsetY, GroupBounds.Width, GroupBounds.Height);
			Bounds snappedBounds = (snapping ? SnapToGuides(movedBounds, width, height, viewport) : movedBounds);
			double shiftX = (snappedBounds.X - GroupBounds.X) / width;
			double shiftY = (snappedBounds.Y - GroupBounds.Y) / height;
			foreach (int item in SelectedIndices)
			{
				// DragOrigins must hold every selected index; OnMouseDown builds it when the press
				// leaves Selection at Medium.
				DrawingObject origin = DragOrigins[item];
				DrawingObject target = Shapes[item];
				target.CenterX = origin.CenterX + shiftX;
				target.CenterY = origin.CenterY + shiftY;
			}
		}

		/// <summary>
		/// Snaps a pixel box within 5 px on each axis, keeping its size. On each axis the sheet's
		/// center line is tried first, then its near edge, then its far edge, and then other
		/// unselected shapes topmost first; the first match fixes that axis and later tests are
		/// skipped. The flags it sets tell Render which group guides to draw.
		/// </summary>
		public Bounds SnapToGuides(Bounds bounds, double width, double height, Viewport viewport)
		{
			double x = bounds.X;
			double y = bounds.Y;
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			// Width 800, box X 298 and width 200 give a center of 398, 2 px from 400, so x becomes
			// 400 − 100 = 300.
			if (Math.Abs(bounds.X + 0.5 * bounds.Width - 0.5 * width) < 5.0)
			{
				x = -0.5 * bounds.Width + 0.5 * width;
				SnappedToGuideX = true;
			}
			else if (Math.Abs(bounds.X) < 5.0)
			{
				x = 0.0;
				SnappedToGuideX = true;
			}
			else if (Math.Abs(bounds.X + bounds.Width - width) < 5.0)
			{
				x = 0.0 - bounds.Width + width;
				SnappedToGuideX = true;
			}
			if (Math.Abs(bounds.Y + 0.5 * bounds.Height - 0.5 * height) < 5.0)
			{
				y = -0.5 * bounds.Height + 0.5 * height;
				SnappedToGuideY = true;
			}
			else if (Math.Abs(bounds.Y) < 5.0)
			{
				y = 0.0;
				SnappedToGuideY = true;
			}
			else if (Math.Abs(bounds.Y + bounds.Height - height) < 5.0)
			{
				y = 0.0 - bounds.Height + height;
				SnappedToGuideY = true;
			}
			// Every test compares the unsnapped box, so a snap on one axis never affects the
			// other.
			for (int index = Shapes.Count - 1; index >= 0; index--)
			{
				if (SelectedIndices.Contains(index))
				{
					continue;
				}
				DrawingObject other = Shapes[index];
				Bounds otherSize = other.GetBounds(width, height, viewport);
				Bounds otherBounds = new Bounds(other.CenterX * width - 0.5 * otherSize.Width, other.CenterY * height - 0.5 * otherSize.Height, otherSize.Width, otherSize.Height);
				// The X axis is tested only until something has matched. Centers match for any
				// shape and edges only for unrotated ones.
				if (!SnappedToGuideX)
				{
					if (Math.Abs(bounds.X + 0.5 * bounds.Width - (otherBounds.X + 0.5 * otherBounds.Width)) < 5.0)
					{
						x = otherBounds.X + 0.5 * otherBounds.Width - 0.5 * bounds.Width;
						SnappedToGuideX = true;
					}
					else if (other.IsUnrotated() && Math.Abs(bounds.X - otherBounds.X) < 5.0)
					{
						x = otherBounds.X;
						SnappedToGuideX = true;
					}
					else if (other.IsUnrotated() && Math.Abs(bounds.X + bounds.Width - (otherBounds.X + otherBounds.Width)) < 5.0)
					{
						x = otherBounds.X + otherBounds.Width - bounds.Width;
						SnappedToGuideX = true;
					}
				}
				// Once Y has matched there is nothing left to test for this shape.
				if (SnappedToGuideY)
				{
					continue;
				}
				if (Math.Abs(bounds.Y + 0.5 * bounds.Height - (otherBounds.Y + 0.5 * otherBounds.Height)) < 5.0)
				{
					y = otherBounds.Y + 0.5 * otherBounds.Height - 0.5 * bounds.Height;
					SnappedToGuideY = true;
				}
				else if (other.IsUnrotated() && Math.Abs(bounds.Y - otherBounds.Y) < 5.0)
				{
					y = otherBounds.Y;
					SnappedToGuideY = true;
				}
				else if (other.IsUnrotated() && Math.Abs(bounds.Y + bounds.Height - (otherBounds.Y + otherBounds.Height)) < 5.0)
				{
					y = otherBounds.Y + otherBounds.Height - bounds.Height;
					SnappedToGuideY = true;
				}
			}
			return new Bounds(x, y, bounds.Width, bounds.Height);
		}

		/// <summary>
		/// Snap for a single shape's center given as sheet fractions. Distances are turned into
		/// pixels and compared with 5 px: the sheet's center line first, then touching the near
		/// edge, then the far edge, then other shapes' centers and, when both shapes are unrotated,
		/// their edges. It reads SelectedShape, so exactly one shape must be selected.
		/// </summary>
		public Vector2D SnapPoint(double centerX, double centerY, double width, double height, Viewport viewport)
		{
			int selectedIndex = SelectedIndices.Min;
			double x = centerX;
			double y = centerY;
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			// Width 800 and centerX 0.504 give 0.004 × 800 = 3.2 px, so x snaps to 0.5.
			if (Math.Abs(centerX - 0.5) * width < 5.0)
			{
				x = 0.5;
				SnappedToGuideX = true;
			}
			else if (Math.Abs(centerX - SelectedShape.WidthScaleFactor * 0.5) * width < 5.0)
			{
				x = SelectedShape.WidthScaleFactor * 0.5;
				SnappedToGuideX = true;
			}
			else if (Math.Abs(centerX + SelectedShape.WidthScaleFactor * 0.5 - 1.0) * width < 5.0)
			{
				x = 1.0 - SelectedShape.WidthScaleFactor * 0.5;
				SnappedToGuideX = true;
			}
			// The shape's height as a fraction, by the same three rules the single-selection
			// guides use, so snapping and guides agree on where the edges are.
			double selectedHeight = 1.0;
			if (SelectedShape.IsScaledByWidth)
			{
				selectedHeight = width * SelectedShape.WidthScaleFactor / SelectedShape.ScaleDivisor / height;
			}
			else if (SelectedShape.Kind == BlendMode.Screen)
			{
				selectedHeight = ((TextBlockElement)SelectedShape).ComputeHeight(width, height, viewport) / height;
			}
			else
			{
				selectedHeight = SelectedShape.HeightScaleFactor;
			}
			if (Math.Abs(centerY - 0.5) * height < 5.0)
			{
				y = 0.5;
				SnappedToGuideY = true;
			}
			else if (Math.Abs(centerY - selectedHeight * 0.5) * height < 5.0)
			{
				y = selectedHeight * 0.5;
				SnappedToGuideY = true;
			}
			else if (Math.Abs(centerY + selectedHeight * 0.5 - 1.0) * height < 5.0)
			{
				y = 1.0 - selectedHeight * 0.5;
				SnappedToGuideY = true;
			}
			// Other shapes topmost first. Once an axis has snapped, later shapes cannot move it,
			// though the other shape's height is still worked out on every pass.
			for (int index = Shapes.Count - 1; index >= 0; index--)
			{
				if (index == selectedIndex)
				{
					continue;
				}
				DrawingObject other = Shapes[index];
				if (!SnappedToGuideX)
				{
					if (Math.Abs(centerX - other.CenterX) * width < 5.0)
					{
						x = other.CenterX;
						SnappedToGuideX = true;
					}
					else if (SelectedShape.IsUnrotated() && other.IsUnrotated() && Math.Abs(centerX - 0.5 * SelectedShape.WidthScaleFactor - (other.CenterX - 0.5 * other.WidthScaleFactor)) * width < 5.0)
					{
						x = other.CenterX - 0.5 * other.WidthScaleFactor + 0.5 * SelectedShape.WidthScaleFactor;
						SnappedToGuideX = true;
					}
					else if (SelectedShape.IsUnrotated() && other.IsUnrotated() && Math.Abs(centerX + 0.5 * SelectedShape.WidthScaleFactor - (other.CenterX + 0.5 * other.WidthScaleFactor)) * width < 5.0)
					{
						x = other.CenterX + 0.5 * other.WidthScaleFactor - 0.5 * SelectedShape.WidthScaleFactor;
						SnappedToGuideX = true;
					}
				}
				double otherHeight;
				if (other.IsScaledByWidth)
				{
					otherHeight = width * other.WidthScaleFactor / other.ScaleDivisor / height;
				}
				else if (other.Kind == BlendMode.Screen)
				{
					otherHeight = ((TextBlockElement)other).ComputeHeight(width, height, viewport) / height;
				}
				else
				{
					otherHeight = other.HeightScaleFactor;
				}
				if (!SnappedToGuideY)
				{
					if (Math.Abs(centerY - other.CenterY) * height < 5.0)
					{
						y = other.CenterY;
						SnappedToGuideY = true;
					}
					else if (SelectedShape.IsUnrotated() && other.IsUnrotated() && Math.Abs(centerY - 0.5 * selectedHeight - (other.CenterY - 0.5 * otherHeight)) * height < 5.0)
					{
						y = other.CenterY - 0.5 * otherHeight + 0.5 * selectedHeight;
						SnappedToGuideY = true;
					}
					else if (SelectedShape.IsUnrotated() && other.IsUnrotated() && Math.Abs(centerY + 0.5 * selectedHeight - (other.CenterY + 0.5 * otherHeight)) * height < 5.0)
					{
						y = other.CenterY + 0.5 * otherHeight - 0.5 * selectedHeight;
						SnappedToGuideY = true;
					}
				}
			}
			return new Vector2D(x, y);
		}

		/// <summary>
		/// Resizes the single selected shape from one of four handles while keeping the snapshot's
		/// aspect ratio. The pointer is taken into the snapshot's local frame, the corner opposite
		/// the handle is held fixed, and the new size is fitted; the new center is then mapped back
		/// to the sheet. When snapping is on and the shape is unrotated, the moving edge may snap
		/// to the sheet or another shape's edge.
		/// </summary>
		public void ResizeSelected(Vector2D pressPoint, Vector2D previousPoint, Vector2D currentPoint, double width, double height, Viewport viewport, MouseEventArgs e, DrawingObject dragSnapshot, HitRegion handle, bool snapping)
		{
			Transform transform = dragSnapshot.CreateTransform(width, height);
			// The inverse of the snapshot's transform brings the flipped pointer into the shape's
			// local frame, and negating y there turns it back to y-up. The original bounds below
			// are in that same frame.
			Point localPoint = transform.Inverse.Transform(DrawingObject.FlipToScreen(currentPoint, width, height));
			currentPoint = new Vector2D(localPoint.X, 0.0 - localPoint.Y);
			Bounds original = dragSnapshot.GetBounds(width, height, viewport);
			Bounds resized = new Bounds(0.0, 0.0, 0.0, 0.0);
			// Each dimension is held at 10 px or more before fitting, so dragging past the fixed
			// corner cannot flip the box or give it zero size.
			double minimumSize = 10.0;
			if (handle == HitRegion.ResizeTop)
			{
				// ResizeTop keeps the bottom-right corner fixed: width grows as the pointer moves
				// left, and height as it moves up.
				Vector2D anchor = new Vector2D(original.X + original.Width, original.Y);
				double newWidth = anchor.X - currentPoint.X;
				if (newWidth < minimumSize)
				{
					newWidth = minimumSize;
				}
				double newHeight = 0.0 - anchor.Y + currentPoint.Y;
				if (newHeight < minimumSize)
				{
					newHeight = minimumSize;
				}
				double fittedWidth;
				double fittedHeight;
				// The ratio test keeps the smaller scale so that the box fits inside the dragged
				// rectangle. With an original of 200 by 100 (ratio 2) and a drag to 300 by 120
				// (ratio 2.5), the height wins and the fitted size is 240 by 120.
				if (newWidth / newHeight > original.Width / original.Height)
				{
					fittedHeight = newHeight;
					fittedWidth = fittedHeight * (original.Width / original.Height);
				}
				else
				{
					fittedWidth = newWidth;
					fittedHeight = fittedWidth * (original.Height / original.Width);
				}
				resized = new Bounds(anchor.X - fittedWidth, anchor.Y, fittedWidth, fittedHeight);
			}
			else if (handle == HitRegion.ResizeRight)
			{
				// ResizeRight keeps the top-left corner fixed and grows right and down.
				Vector2D anchor = new Vector2D(original.X, original.Y + original.Height);
				double newWidth = 0.0 - anchor.X + currentPoint.X;
				if (newWidth < minimumSize)
				{
					newWidth = minimumSize;
				}
				double newHeight = anchor.Y - currentPoint.Y;
				if (newHeight < minimumSize)
				{
					newHeight = minimumSize;
				}
				double fittedWidth;
				double fittedHeight;
				if (newWidth / newHeight > original.Width / original.Height)
				{
					fittedHeight = newHeight;
					fittedWidth = fittedHeight * (original.Width / original.Height);
				}
				else
				{
					fittedWidth = newWidth;
					fittedHeight = fittedWidth * (original.Height / original.Width);
				}
				resized = new Bounds(anchor.X, anchor.Y - fittedHeight, fittedWidth, fittedHeight);
			}
			else if (handle == HitRegion.ResizeTopRight)
			{
				// ResizeTopRight keeps the bottom-left corner fixed and grows right and up.
				Vector2D anchor = new Vector2D(original.X, original.Y);
				double newWidth = 0.0 - anchor.X + currentPoint.X;
				if (newWidth < minimumSize)
				{
					newWidth = minimumSize;
				}
				double newHeight = 0.0 - anchor.Y + currentPoint.Y;
				if (newHeight < minimumSize)
				{
					newHeight = minimumSize;
				}
				double fittedWidth;
				double fittedHeight;
				if (newWidth / newHeight > original.Width / original.Height)
				{
					fittedHeight = newHeight;
					fittedWidth = fittedHeight * (original.Width / original.Height);
				}
				else
				{
					fittedWidth = newWidth;
					fittedHeight = fittedWidth * (original.Height / original.Width);
				}
				resized = new Bounds(anchor.X, anchor.Y, fittedWidth, fittedHeight);
			}
			else if (handle == HitRegion.ResizeBottomRight)
			{
				// ResizeBottomRight keeps the top-right corner fixed and grows left and down.
				Vector2D anchor = new Vector2D(original.X + original.Width, original.Y + original.Height);
				double newWidth = anchor.X - currentPoint.X;
				if (newWidth < minimumSize)
				{
					newWidth = minimumSize;
				}
				double newHeight = anchor.Y - currentPoint.Y;
				if (newHeight < minimumSize)
				{
					newHeight = minimumSize;
				}
				double fittedWidth;
				double fittedHeight;
				if (newWidth / newHeight > original.Width / original.Height)
				{
					fittedHeight = newHeight;
					fittedWidth = fittedHeight * (original.Width / original.Height);
				}
				else
				{
					fittedWidth = newWidth;
					fittedHeight = fittedWidth * (original.Height / original.Width);
				}
				resized = new Bounds(anchor.X - fittedWidth, anchor.Y - fittedHeight, fittedWidth, fittedHeight);
			}
			// The fitted box's center goes back through the forward transform, and its screen y is
			// flipped to sheet y, which gives the new center in sheet pixels.
			Vector2D localCenter = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
			Point screenCenter = transform.Transform(new Point(localCenter.X, 0.0 - localCenter.Y));
			Vector2D center = new Vector2D(screenCenter.X, height - screenCenter.Y);
			// Edge snapping is used only for unrotated shapes, where the local box matches the box
			// on the sheet.
			if (SelectedShape.IsUnrotated() && snapping)
			{
				bool snapLeft = false;
				double leftEdge = 0.0;
				bool snapRight = false;
				double rightEdge = 0.0;
				bool snapTop = false;
				double bottomEdge = 0.0;
				bool snapBottom = false;
				double topEdge = 0.0;
				// The resized box placed around the new sheet center is the box the snap tests
				// use.
				Bounds current = new Bounds(center.X - 0.5 * resized.Width, center.Y - 0.5 * resized.Height, resized.Width, resized.Height);
				// Each handle can snap only the edges it moves: ResizeTop and ResizeBottomRight
				// move the left edge, ResizeTopRight and ResizeRight the right edge,
				// ResizeBottomRight and ResizeRight the bottom, and ResizeTop and ResizeTopRight
				// the top. The sheet edges are tried first, and only one of them can win.
				if (Math.Abs(current.X - 0.0) < 5.0 && (handle == HitRegion.ResizeTop || handle == HitRegion.ResizeBottomRight))
				{
					snapLeft = true;
					leftEdge = 0.0;
					AlignedToGuide = true;
				}
				else if (Math.Abs(current.X + current.Width - width) < 5.0 && (handle == HitRegion.ResizeTopRight || handle == HitRegion.ResizeRight))
				{
					snapRight = true;
					rightEdge = width;
					AlignedToGuide = true;
				}
				else if (Math.Abs(current.Y - 0.0) < 5.0 && (handle == HitRegion.ResizeBottomRight || handle == HitRegion.ResizeRight))
				{
					snapBottom = true;
					bottomEdge = 0.0;
					AlignedToGuide = true;
				}
				else if (Math.Abs(current.Y + current.Height - height) < 5.0 && (handle == HitRegion.ResizeTop || handle == HitRegion.ResizeTopRight))
				{
					snapTop = true;
					topEdge = height;
					AlignedToGuide = true;
				}
				else
				{
					int selectedIndex = SelectedIndices.Min;
					// Other unrotated shapes are scanned topmost first, and at most one edge is
					// taken from each. Later matches overwrite earlier ones, so a lower shape can
					// win over a higher one.
					for (int index = Shapes.Count - 1; index >= 0; index--)
					{
						if (index == selectedIndex)
						{
							continue;
						}
						DrawingObject other = Shapes[index];
						if (!other.IsUnrotated())
						{
							continue;
						}
						Bounds otherSize = other.GetBounds(width, height, viewport);
						Bounds otherBounds = new Bounds(other.CenterX * width - 0.5 * otherSize.Width, other.CenterY * height - 0.5 * otherSize.Height, otherSize.Width, otherSize.Height);
						if (Math.Abs(current.X - otherBounds.X) < 5.0 && (handle == HitRegion.ResizeTop || handle == HitRegion.ResizeBottomRight))
						{
							snapLeft = true;
							leftEdge = otherBounds.X;
							AlignedToGuide = true;
							continue;
						}
						if (Math.Abs(current.X + current.Width - (otherBounds.X + otherBounds.Width)) < 5.0 && (handle == HitRegion.ResizeTopRight || handle == HitRegion.ResizeRight))
						{
							snapRight = true;
							rightEdge = otherBounds.X + otherBounds.Width;
							AlignedToGuide = true;
							continue;
						}
						if (Math.Abs(current.Y - otherBounds.Y) < 5.0 && (handle == HitRegion.ResizeBottomRight || handle == HitRegion.ResizeRight))
						{
							snapBottom = true;
							bottomEdge = otherBounds.Y;
							AlignedToGuide = true;
							continue;
						}
						if (Math.Abs(current.Y + current.Height - (otherBounds.Y + otherBounds.Height)) < 5.0 && (handle == HitRegion.ResizeTop || handle == HitRegion.ResizeTopRight))
						{
							snapTop = true;
							topEdge = otherBounds.Y + otherBounds.Height;
							AlignedToGuide = true;
						}
					}
				}
				double snappedWidth = 0.0;
				double snappedHeight = 0.0;
				// The snapped edge sets one dimension, the ratio gives the other, and the same
				// fixed corner is kept. If a handle snapped on both of its edges, the earlier
				// branch here wins. Example: ResizeTop snapped to a left edge at 0, with the box
				// spanning X 3 to 203, gives width 203 and, for ratio 2, height 101.5.
				if (handle == HitRegion.ResizeTop && snapLeft)
				{
					snappedWidth = current.X + current.Width - leftEdge;
					snappedHeight = snappedWidth * (original.Height / original.Width);
					resized = new Bounds(leftEdge, current.Y, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeTop && snapTop)
				{
					snappedHeight = topEdge - current.Y;
					snappedWidth = snappedHeight * (original.Width / original.Height);
					resized = new Bounds(current.X + current.Width - snappedWidth, current.Y, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeTopRight && snapTop)
				{
					snappedHeight = topEdge - current.Y;
					snappedWidth = snappedHeight * (original.Width / original.Height);
					resized = new Bounds(current.X, current.Y, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeTopRight && snapRight)
				{
					snappedWidth = rightEdge - current.X;
					snappedHeight = snappedWidth * (original.Height / original.Width);
					resized = new Bounds(current.X, current.Y, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeBottomRight && snapLeft)
				{
					snappedWidth = current.X + current.Width - leftEdge;
					snappedHeight = snappedWidth * (original.Height / original.Width);
					resized = new Bounds(current.X + current.Width - snappedWidth, current.Y + current.Height - snappedHeight, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeBottomRight && snapBottom)
				{
					snappedHeight = current.Y + current.Height - bottomEdge;
					snappedWidth = snappedHeight * (original.Width / original.Height);
					resized = new Bounds(current.X + current.Width - snappedWidth, current.Y + current.Height - snappedHeight, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeRight && snapBottom)
				{
					snappedHeight = current.Y + current.Height - bottomEdge;
					snappedWidth = snappedHeight * (original.Width / original.Height);
					resized = new Bounds(current.X, current.Y + current.Height - snappedHeight, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
				else if (handle == HitRegion.ResizeRight && snapRight)
				{
					snappedWidth = rightEdge - current.X;
					snappedHeight = snappedWidth * (original.Height / original.Width);
					resized = new Bounds(current.X, current.Y + current.Height - snappedHeight, snappedWidth, snappedHeight);
					center = new Vector2D(resized.X + resized.Width / 2.0, resized.Y + resized.Height / 2.0);
				}
			}
			// Writes the result back as fractions of the sheet, overwriting both scale factors.
			SelectedShape.CenterX = center.X / width;
			SelectedShape.CenterY = center.Y / height;
			SelectedShape.WidthScaleFactor = resized.Width / width;
			SelectedShape.HeightScaleFactor = resized.Height / height;
			// Screen-kind shapes are cast to text blocks, and their font size scales with the
			// width: a snapshot at 20 pt and width factor 0.2 resized to 0.3 gives 30 pt.
			if (SelectedShape.Kind == BlendMode.Screen)
			{
				((TextBlockElement)SelectedShape).FontSize = ((TextBlockElement)dragSnapshot).FontSize * (SelectedShape.WidthScaleFactor / dragSnapshot.WidthScaleFactor);
			}
		}

		/// <summary>
		/// Ends a drag: records the last point, clears the snap flags and the handle, and drops the
		/// press snapshots so that the next move cannot reuse them. Selection and CropSnapshot stay
		/// as they are.
		/// </summary>
		public void EndDrag(Vector2D point, double width, double height, Viewport viewport, MouseButtonEventArgs e)
		{
			PreviousPoint = new Vector2D(CurrentPoint.X, CurrentPoint.Y);
			CurrentPoint = new Vector2D(point.X, point.Y);
			SnappedToGuideX = false;
			SnappedToGuideY = false;
			LeftEdgeSnapped = false;
			RightEdgeSnapped = false;
			BottomEdgeSnapped = false;
			TopEdgeSnapped = false;
			AlignedToGuide = false;
			ActiveHandle = HitRegion.None;
			DragSnapshot = null;
			DragOrigins = null;
		}

		/// <summary>
		/// Enters crop mode only from a single selection. It keeps a copy of the item that
		/// CancelCrop writes back.
		/// </summary>
		public void BeginCrop()
		{
			// From any state other than Low, the call does nothing.
			if (Selection == QualityLevel.Low)
			{
				Selection = QualityLevel.High;
				CropSnapshot = SelectedShape.Clone();
			}
		}

		/// <summary>
		/// Changes only the state; SelectedShape returns a shape only if the index set already
		/// holds exactly one index.
		/// </summary>
		public void MarkSingleSelected()
		{
			Selection = QualityLevel.Low;
		}

		/// <summary>
		/// Must follow BeginCrop, because it dereferences CropSnapshot and then clears it; each
		/// cancel needs a fresh BeginCrop. It writes the saved state onto the selected shape and
		/// returns to Low.
		/// </summary>
		public void CancelCrop()
		{
			CropSnapshot.CopyStateTo(SelectedShape);
			CropSnapshot = null;
			Selection = QualityLevel.Low;
		}

		/// <summary>
		/// Resets to no selection; the shapes and any snapshots are left untouched.
		/// </summary>
		public void ClearSelection()
		{
			SelectedIndices.Clear();
			Selection = QualityLevel.Draft;
			ActiveHandle = HitRegion.None;
		}

		/// <summary>
		/// Selects the topmost shape; the add methods call it right after appending.
		/// </summary>
		public void SelectLast()
		{
			SelectIndex(Shapes.Count - 1);
		}

		/// <summary>
		/// Replaces the selection with one index and sets Low without checking the index against
		/// Shapes.
		/// </summary>
		public void SelectIndex(int index)
		{
			SelectedIndices.Clear();
			SelectedIndices.Add(index);
			Selection = QualityLevel.Low;
		}

		/// <summary>
		/// Adds a new picture in the middle of the sheet and selects it. Its width is a quarter of
		/// the sheet, and its height keeps the image's ratio on the viewport: a 1000 by 500
		/// viewport and a 400 by 200 image give 0.25 × 1000 × 200 / (500 × 400) = 0.25, which is
		/// 250 by 125 px.
		/// </summary>
		public void AddImage(string imageId, BitmapImage image, Size2D imageSize, double width, double height, Viewport viewport)
		{
			ClearSelection();
			PlainPicture picture = new PlainPicture();
			picture.Settings.ImageId = imageId;
			picture.Settings.Image = image;
			picture.Settings.ImageSize = imageSize;
			picture.Settings.OffsetX = 0.0;
			picture.Settings.OffsetY = 0.0;
			picture.Settings.ScaleX = 1.0;
			picture.Settings.ScaleY = 1.0;
			picture.WidthScaleFactor = 0.25;
			picture.HeightScaleFactor = picture.WidthScaleFactor * viewport.Width * imageSize.Height / (viewport.Height * imageSize.Width);
			picture.CenterX = 0.5;
			picture.CenterY = 0.5;
			picture.Opacity = 1.0;
			Shapes.Add(picture);
			SelectLast();
		}

		/// <summary>
		/// Appends a shape at a pixel position and sizes it by kind so that it appears at 35% of
		/// the sheet: width-scaled shapes set only the width factor, the Lighten and Darken kinds
		/// follow their border's aspect ratio, and all others come out square on the viewport. The
		/// new shape is then selected.
		/// </summary>
		public void AddShape(DrawingObject shape, Vector2D position, double width, double height, Viewport viewport)
		{
			ClearSelection();
			shape.CenterX = position.X / width;
			shape.CenterY = position.Y / height;
			if (shape.IsScaledByWidth)
			{
				// On a landscape viewport the width factor is scaled by the viewport's
				// height-to-width ratio and by ScaleDivisor; on a portrait one it stays at 0.35.
				if (viewport.Width < viewport.Height)
				{
					shape.WidthScaleFactor = 0.35;
				}
				else
				{
					shape.WidthScaleFactor = 0.35 * viewport.Height * shape.ScaleDivisor / viewport.Width;
				}
			}
			else if (shape.Kind == BlendMode.Lighten || shape.Kind == BlendMode.Darken)
			{
				double aspectRatio = 1.0;
				if (shape.Kind == BlendMode.Lighten)
				{
					aspectRatio = ((ChartSeries)shape).Border.AspectRatio;
				}
				else if (shape.Kind == BlendMode.Darken)
				{
					aspectRatio = ((PlainFrame)shape).Border.AspectRatio;
				}
				// The longer side gets 0.35. An aspect of 2 on a 1000 by 500 viewport gives a
				// width factor of 0.35 and a height factor of 0.35 × 1000 / 2 / 500 = 0.35, which
				// is 350 by 175 px.
				if (aspectRatio > 1.0)
				{
					shape.WidthScaleFactor = 0.35;
					shape.HeightScaleFactor = shape.WidthScaleFactor * viewport.Width / aspectRatio / viewport.Height;
				}
				else
				{
					shape.HeightScaleFactor = 0.35;
					shape.WidthScaleFactor = shape.HeightScaleFactor * viewport.Height * aspectRatio / viewport.Width;
				}
			}
			else if (viewport.Width < viewport.Height)
			{
				shape.WidthScaleFactor = 0.35;
				shape.HeightScaleFactor = shape.WidthScaleFactor * viewport.Width / viewport.Height;
			}
			else
			{
				shape.HeightScaleFactor = 0.35;
				shape.WidthScaleFactor = shape.HeightScaleFactor * viewport.Height / viewport.Width;
			}
			Shapes.Add(shape);
			SelectLast();
		}

		public Dictionary<object, object> ToDictionary(bool forExport)
		{
			return FillDictionary(new Dictionary<object, object>(), forExport);
		}

		/// <summary>
		/// Writes the shapes, background, selection, handle, snapshots, stored rotation and the
		/// three pointer points under short fixed keys. DragOrigins, GroupBounds and the snap flags
		/// are not written, so they do not survive a round trip. The keys must match those
		/// FromDictionary reads.
		/// </summary>
		public virtual Dictionary<object, object> FillDictionary(Dictionary<object, object> dictionary, bool forExport)
		{
			ArrayList shapeList = new ArrayList();
			foreach (DrawingObject shape in Shapes)
			{
				shapeList.Add(shape.ToDictionary(forExport));
			}
			dictionary["pdobs"] = shapeList;
			dictionary["pbis"] = (int)Mode;
			// The color key is written only when a color is set; FromDictionary treats it as
			// optional.
			if (BackgroundColor != null)
			{
				dictionary["pbc"] = CodeFormatter.ColorToDictionary(BackgroundColor);
			}
			dictionary["pbop"] = BackgroundOpacity;
			List<int> list = new List<int>();
			// The sorted set is written as a list in ascending order.
			foreach (int item in SelectedIndices)
			{
				list.Add(item);
			}
			dictionary["psei"] = list;
			dictionary["psem"] = (int)Selection;
			dictionary["phh"] = (int)ActiveHandle;
			// Snapshots are written only when present, and FromDictionary reads them as optional
			// keys.
			if (CropSnapshot != null)
			{
				dictionary["pido"] = CropSnapshot.ToDictionary(forExport);
			}
			if (DragSnapshot != null)
			{
				dictionary["pmddo"] = DragSnapshot.ToDictionary(forExport);
			}
			dictionary["pirot"] = StoredRotation;
			dictionary["piloc"] = CodeFormatter.VectorToDictionary(PressPoint);
			dictionary["pploc"] = CodeFormatter.VectorToDictionary(PreviousPoint);
			dictionary["pcloc"] = CodeFormatter.VectorToDictionary(CurrentPoint);
			return dictionary;
		}

		/// <summary>
		/// Reads the form FillDictionary writes after it has passed through JSON: lists arrive as
		/// JArray, nested objects as JObject, and whole numbers as long, hence the double casts.
		/// The required keys are read with the indexer, so a missing one throws; the color and the
		/// two snapshots are optional.
		/// </summary>
		public virtual void FromDictionary(Dictionary<object, object> dictionary)
		{
			// Shapes are cleared before parsing, so an exception part-way leaves the sheet partly
			// loaded.
			Shapes.Clear();
			Newtonsoft.Json.Linq.JArray shapeArray = (Newtonsoft.Json.Linq.JArray)dictionary["pdobs"];
			if (shapeArray != null)
			{
				foreach (Newtonsoft.Json.Linq.JObject item in shapeArray)
				{
					Dictionary<object, object> shapeData = item.ToObject<Dictionary<object, object>>();
					// Each shape's kind under "dobt" picks the concrete type through Create, and
					// ReadState then fills it from the same data.
					BlendMode kind = (BlendMode)(int)(long)shapeData["dobt"];
					DrawingObject shape = DrawingObject.Create(kind);
					shape.ReadState(shapeData);
					Shapes.Add(shape);
				}
			}
			Mode = (ViewMode)(int)(long)dictionary["pbis"];
			if (dictionary.ContainsKey("pbc"))
			{
				BackgroundColor = CodeFormatter.ColorFromDictionary(((Newtonsoft.Json.Linq.JObject)dictionary["pbc"]).ToObject<Dictionary<object, object>>());
			}
			BackgroundOpacity = Convert.ToDouble(dictionary["pbop"]);
			// Indices are read back as stored; nothing checks them against the shapes just loaded.
			SelectedIndices.Clear();
			Newtonsoft.Json.Linq.JArray indexArray = (Newtonsoft.Json.Linq.JArray)dictionary["psei"];
			if (indexArray != null)
			{
				foreach (Newtonsoft.Json.Linq.JValue indexValue in indexArray)
				{
					SelectedIndices.Add(indexValue.ToObject<int>());
				}
			}
			Selection = (QualityLevel)(int)(long)dictionary["psem"];
			ActiveHandle = (HitRegion)(int)(long)dictionary["phh"];
			// A missing snapshot key resets the snapshot to null instead of keeping what the sheet
			// had before.
			if (dictionary.ContainsKey("pido"))
			{
				Dictionary<object, object> cropData = ((Newtonsoft.Json.Linq.JObject)dictionary["pido"]).ToObject<Dictionary<object, object>>();
				BlendMode cropKind = (BlendMode)(int)(long)cropData["dobt"];
				DrawingObject cropShape = DrawingObject.Create(cropKind);
				cropShape.ReadState(cropData);
				CropSnapshot = cropShape;
			}
			else
			{
				CropSnapshot = null;
			}
			if (dictionary.ContainsKey("pmddo"))
			{
				Dictionary<object, object> dragData = ((Newtonsoft.Json.Linq.JObject)dictionary["pmddo"]).ToObject<Dictionary<object, object>>();
				BlendMode dragKind = (BlendMode)(int)(long)dragData["dobt"];
				DrawingObject dragShape = DrawingObject.Create(dragKind);
				dragShape.ReadState(dragData);
				DragSnapshot = dragShape;
			}
			else
			{
				DragSnapshot = null;
			}
			StoredRotation = (int)(long)dictionary["pirot"];
			PressPoint = CodeFormatter.VectorFromDictionary(((Newtonsoft.Json.Linq.JObject)dictionary["piloc"]).ToObject<Dictionary<object, object>>());
			PreviousPoint = CodeFormatter.VectorFromDictionary(((Newtonsoft.Json.Linq.JObject)dictionary["pploc"]).ToObject<Dictionary<object, object>>());
			CurrentPoint = CodeFormatter.VectorFromDictionary(((Newtonsoft.Json.Linq.JObject)dictionary["pcloc"]).ToObject<Dictionary<object, object>>());
		}

		/// <summary>
		/// Drops an image at a pixel position. If the topmost shape under it is a grid or a frame,
		/// the image goes into the cell under the pointer or into the frame and that shape is
		/// selected. Otherwise, including over empty space, a new quarter-width picture is centered
		/// on the drop point and selected.
		/// </summary>
		public void UpdateImageAt(string imageId, Vector2D position, double width, double height, Viewport viewport, Size2D imageSize, BitmapImage image)
		{
			ClearSelection();
			// Locked and hidden shapes are ignored here, so a drop over them falls through to a
			// new picture.
			List<int> list = HitTestShapes(position, width, height, viewport);
			bool addPicture = false;
			if (list.Count > 0)
			{
				int index = list[0];
				DrawingObject shape = Shapes[index];
				PictureSettings settings = null;
				Bounds frame = new Bounds(0.0, 0.0, 0.0, 0.0);
				if (shape.Kind == BlendMode.Overlay || shape.Kind == BlendMode.Darken)
				{
					if (shape.Kind == BlendMode.Overlay)
					{
						Bounds gridBounds = ((GridLayout)shape).GetBounds(width, height, viewport);
						double cellScale = ((GridLayout)shape).ComputeCellScale(gridBounds, width, height);
						// A pointer outside every cell yields a negative index, and the image then
						// goes into the first cell.
						int cellIndex = ((GridLayout)shape).FindCellIndex(position, width, height, viewport);
						if (cellIndex < 0)
						{
							cellIndex = 0;
						}
						((GridLayout)shape).selectedIndex = cellIndex;
						GridCell cell = ((GridLayout)shape).cells[cellIndex];
						frame = cell.GetCellBounds(gridBounds, cellScale);
						// The cell's background color is removed once it holds an image.
						cell.BackgroundColor = null;
						settings = cell.Image;
					}
					else if (shape.Kind == BlendMode.Darken)
					{
						Bounds frameBounds = ((PlainFrame)shape).GetBounds(width, height, viewport);
						frame = ((PlainFrame)shape).Border.AdjustBounds(frameBounds, width, viewport.Width);
						settings = ((PlainFrame)shape).Picture;
					}
					// Both branches set settings, which then takes the image and is fitted to the
					// computed frame.
					settings.ImageId = imageId;
					settings.Image = image;
					settings.ImageSize = imageSize;
					settings.FitToFrame(frame);
					SelectIndex(index);
				}
				else
				{
					addPicture = true;
				}
			}
			else
			{
				addPicture = true;
			}
			if (addPicture)
			{
				PlainPicture picture = new PlainPicture();
				picture.Settings.ImageId = imageId;
				picture.Settings.Image = image;
				picture.Settings.ImageSize = imageSize;
				picture.Settings.OffsetX = 0.0;
				picture.Settings.OffsetY = 0.0;
				picture.Settings.ScaleX = 1.0;
				picture.Settings.ScaleY = 1.0;
				picture.WidthScaleFactor = 0.25;
				// The same sizing as AddImage, but centered on the drop point in sheet fractions.
				picture.HeightScaleFactor = picture.WidthScaleFactor * viewport.Width * imageSize.Height / (viewport.Height * imageSize.Width);
				picture.CenterX = position.X / width;
				picture.CenterY = position.Y / height;
				picture.Opacity = 1.0;
				Shapes.Add(picture);
				SelectLast();
			}
		}
	}
}
