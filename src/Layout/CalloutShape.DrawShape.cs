/*
 * Draws one callout shape into a WPF DrawingContext, choosing both the outline and the way it is
 * painted from the integer value of Kind. DrawShape turns the frame into a Rect through
 * ComputeBounds, then walks one long chain of Kind tests against ValueTable entries, so at most
 * one branch runs per call. Most families build a single geometry and hand it to one of the
 * class's three painters, Render, RenderStroked or RenderHighlighted, picked by a second Kind
 * test. The rest paint directly: corner brackets and bands, rows of boxes and four-point shapes,
 * paths alternating between two heights, grids of small shapes, a configured pen passed with two
 * edge points to Key.Apply, and the rect combined with a shifted copy of the frame.
 */
using System.Windows;
using System.Windows.Media;

namespace Layout
{
	internal partial class CalloutShape
	{
		/// <summary>
		/// Only the grid branch near the end reads currentScale and referenceScale; every other
		/// size comes from the rect and from values fetched through GetParameterValue and
		/// ValueTable. The tests run in order and each branch returns or reaches the method's end,
		/// so the earlier test wins when two could match the same Kind. A Kind that matches no
		/// test, or passes a group test but none of that group's painter tests, draws nothing.
		/// </summary>
		public void DrawShape(DrawingContext drawingContext, Rectangle2 frame, double currentScale, double referenceScale)
		{
			// All geometry below is measured from this rect. In every point built in this method,
			// the value of RectHeightReader is added to the x origin from SingletonHolder84 and
			// the value of RectBottomReader to the y origin from InstanceHolder103, so the first
			// acts as the horizontal extent and the second as the vertical one.
			Rect rect = CalloutShape.ComputeBounds(frame);
			// The Kind tests are plain integer comparisons against the cast value. Here and in
			// most groups the geometry comes first and the painter second: Render receives only
			// the context and the geometry, while RenderStroked and RenderHighlighted also receive
			// rect.
			if ((int)this.Kind == 0)
			{
				Geometry shapeGeometry = AnchorPoint.Invoke(rect);
				this.Render(drawingContext, shapeGeometry);
				return;
			}
			if ((int)this.Kind == ValueTable.Get(14008))
			{
				Geometry shapeGeometry2 = AnchorPoint.Invoke(rect);
				this.RenderStroked(drawingContext, shapeGeometry2, rect);
				return;
			}
			if ((int)this.Kind == ValueTable.Get(14012))
			{
				Geometry shapeGeometry3 = AnchorPoint.Invoke(rect);
				this.RenderHighlighted(drawingContext, shapeGeometry3, rect);
				return;
			}
			// Three Kinds share the InstanceHolder016 geometry. The inner tests read their own
			// ValueTable entries, so a Kind passing this outer test but none of the inner ones
			// builds the geometry and then falls through to the end of the method without drawing.
			if ((int)this.Kind == ValueTable.Get(14016) || (int)this.Kind == ValueTable.Get(14020) || (int)this.Kind == ValueTable.Get(14024))
			{
				Geometry shapeGeometry4 = InstanceHolder016.Invoke(rect);
				if ((int)this.Kind == ValueTable.Get(14028))
				{
					this.Render(drawingContext, shapeGeometry4);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14032))
				{
					this.RenderStroked(drawingContext, shapeGeometry4, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14036))
				{
					this.RenderHighlighted(drawingContext, shapeGeometry4, rect);
					return;
				}
			}
			else if ((int)this.Kind == ValueTable.Get(14040) || (int)this.Kind == ValueTable.Get(14044) || (int)this.Kind == ValueTable.Get(14048))
			{
				// Hand-built paths follow one sequence here and below: TrackMode gives the
				// PathGeometry, InstanceHolder038 a figure collection passed with it to
				// InstanceHolder48.Apply, and InstanceHolder040 a figure passed with that
				// collection to InstanceHolder017.Apply. Singleton50.Apply then receives the start
				// point, segments are gathered in a PathSegmentCollection through Banner.Apply,
				// and InstanceHolder105.Apply receives the figure and the finished collection.
				PathGeometry pathGeometry = TrackMode.Invoke();
				PathFigureCollection pathFigureCollection = InstanceHolder038.Invoke();
				InstanceHolder48.Apply(pathGeometry, pathFigureCollection);
				PathSegmentCollection pathSegmentCollection = InstanceHolder006.Invoke();
				PathFigure figure = InstanceHolder040.Invoke();
				InstanceHolder017.Apply(pathFigureCollection, figure);
				// The start point and every point in the six calls below are the rect origin plus
				// a ValueTable fraction of each extent (one x term subtracts instead), so the
				// outline scales with the rect. With origin (10, 20), a horizontal extent of 100
				// and a fraction f, the x coordinate is 10 + 100f; doubling the extent doubles the
				// offset from the origin.
				Singleton50.Apply(figure, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14052) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14060) * RectBottomReader.Invoke(ref rect)));
				// Each of the six calls passes three points and a ValueTable flag to
				// InstanceHolder025.Invoke and hands the result with the segment collection to
				// Banner.Apply; the order of the calls is the order in which the segments reach
				// the collection.
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14068) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14076) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) - ValueTable.GetDouble(14084) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14092) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14100) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14108) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14116) != 0));
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14120) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14128) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14136) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14144) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14152) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14160) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14168) != 0));
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14172) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14180) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14188) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14196) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14204) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14212) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14220) != 0));
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14224) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14232) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14240) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14248) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14256) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14264) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14272) != 0));
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14276) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14284) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14292) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14300) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14308) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14316) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14324) != 0));
				Banner.Apply(pathSegmentCollection, InstanceHolder025.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14328) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14336) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14344) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14352) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14360) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(14368) * RectBottomReader.Invoke(ref rect)), ValueTable.Get(14376) != 0));
				// The segment collection reaches the figure through InstanceHolder105.Apply only
				// after all six segments are in it; the painter tests after it each paint this one
				// PathGeometry.
				InstanceHolder105.Apply(figure, pathSegmentCollection);
				if ((int)this.Kind == ValueTable.Get(14380))
				{
					this.Render(drawingContext, pathGeometry);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14384))
				{
					this.RenderStroked(drawingContext, pathGeometry, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14388))
				{
					this.RenderHighlighted(drawingContext, pathGeometry, rect);
					return;
				}
			}
			else
			{
				if ((int)this.Kind == ValueTable.Get(14392))
				{
					// Both radius arguments to InstanceHolder152.Invoke get the same value: the
					// looked-up parameter times the horizontal extent only. With a horizontal
					// extent of 200 and a parameter of 0.1 the value is 20, even when the vertical
					// extent is only 50.
					double num = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * RectHeightReader.Invoke(ref rect);
					Geometry geometry = InstanceHolder152.Invoke(rect, num, num);
					this.Render(drawingContext, geometry);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14396))
				{
					double num2 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * RectHeightReader.Invoke(ref rect);
					Geometry shapeGeometry5 = InstanceHolder152.Invoke(rect, num2, num2);
					this.RenderStroked(drawingContext, shapeGeometry5, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14400))
				{
					double num3 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * RectHeightReader.Invoke(ref rect);
					Geometry shapeGeometry6 = InstanceHolder152.Invoke(rect, num3, num3);
					this.RenderHighlighted(drawingContext, shapeGeometry6, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14404))
				{
					// These three Kinds paint the InstanceHolder016 geometry of rect as it is,
					// with no parameter lookup.
					Geometry shapeGeometry7 = InstanceHolder016.Invoke(rect);
					this.Render(drawingContext, shapeGeometry7);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14408))
				{
					Geometry shapeGeometry8 = InstanceHolder016.Invoke(rect);
					this.RenderStroked(drawingContext, shapeGeometry8, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14412))
				{
					Geometry shapeGeometry9 = InstanceHolder016.Invoke(rect);
					this.RenderHighlighted(drawingContext, shapeGeometry9, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14416))
				{
					// Here the parameter scales the smaller of the two extents instead. With
					// extents 200 and 50 and a parameter of 0.1 the value is 5, where the three
					// branches above give 20. When both extents are equal the test is false and
					// the vertical extent is taken, which gives the same number.
					double num4 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect));
					Geometry geometry2 = InstanceHolder152.Invoke(rect, num4, num4);
					this.Render(drawingContext, geometry2);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14420))
				{
					double num5 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect));
					Geometry shapeGeometry10 = InstanceHolder152.Invoke(rect, num5, num5);
					this.RenderStroked(drawingContext, shapeGeometry10, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14424))
				{
					double num6 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(22931)) * ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect));
					Geometry shapeGeometry11 = InstanceHolder152.Invoke(rect, num6, num6);
					this.RenderHighlighted(drawingContext, shapeGeometry11, rect);
					return;
				}
				if ((int)this.Kind == ValueTable.Get(14428) || (int)this.Kind == ValueTable.Get(14432) || (int)this.Kind == ValueTable.Get(14436))
				{
					// num8 is the corner cut: the parameter times the smaller extent. The nine
					// points trace the rect's outline clockwise on screen with each corner cut off
					// num8 along both edges, and the last point repeats the start.
					double num7 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23098));
					double num8 = ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect)) * num7;
					PathGeometry pathGeometry2 = TrackMode.Invoke();
					PathFigureCollection pathFigureCollection2 = InstanceHolder038.Invoke();
					InstanceHolder48.Apply(pathGeometry2, pathFigureCollection2);
					PathSegmentCollection pathSegmentCollection2 = InstanceHolder006.Invoke();
					PathFigure figure2 = InstanceHolder040.Invoke();
					InstanceHolder017.Apply(pathFigureCollection2, figure2);
					// Example: origin (0, 0), extents 100 and 60, parameter 0.25, so num8 = 15 and
					// the points are (15,0), (85,0), (100,15), (100,45), (85,60), (15,60), (0,45),
					// (0,15), back to (15,0). A parameter above 0.5 makes num8 exceed half the
					// smaller extent, so opposite cut points pass each other and the outline
					// crosses itself.
					Singleton50.Apply(figure2, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num8, InstanceHolder103.Invoke(ref rect)));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num8, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14440) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num8), ValueTable.Get(14444) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num8), ValueTable.Get(14448) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num8, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14452) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num8, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14456) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num8), ValueTable.Get(14460) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num8), ValueTable.Get(14464) != 0));
					Banner.Apply(pathSegmentCollection2, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num8, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14468) != 0));
					InstanceHolder105.Apply(figure2, pathSegmentCollection2);
					if ((int)this.Kind == ValueTable.Get(14472))
					{
						this.Render(drawingContext, pathGeometry2);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14476))
					{
						this.RenderStroked(drawingContext, pathGeometry2, rect);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14480))
					{
						this.RenderHighlighted(drawingContext, pathGeometry2, rect);
						return;
					}
				}
				else if ((int)this.Kind == ValueTable.Get(14484) || (int)this.Kind == ValueTable.Get(14488) || (int)this.Kind == ValueTable.Get(14492))
				{
					// Same four corner offsets as the family above, but the path starts at (left,
					// top + num10) and alternates four BorderSlot.Invoke pieces at the corners,
					// each given a num10 by num10 Size, a double, two flags and a SweepDirection
					// from ValueTable, with four ZIndexRule.Invoke pieces along the edges. The
					// last edge piece ends back at the start point.
					double num9 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23098));
					double num10 = ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect)) * num9;
					PathGeometry pathGeometry3 = TrackMode.Invoke();
					PathFigureCollection pathFigureCollection3 = InstanceHolder038.Invoke();
					InstanceHolder48.Apply(pathGeometry3, pathFigureCollection3);
					PathSegmentCollection pathSegmentCollection3 = InstanceHolder006.Invoke();
					PathFigure figure3 = InstanceHolder040.Invoke();
					InstanceHolder017.Apply(pathFigureCollection3, figure3);
					// Example: origin (0, 0), extents 80 and 40, parameter 0.5, so num10 = 20.
					// Corner pieces end at (20,0), (80,20), (60,40) and (0,20); edge pieces end at
					// (60,0), (80,20), (20,40) and (0,20). The right and left edge pieces go from
					// a point to that same point, so at 0.5 they have zero length when the
					// vertical extent is the smaller one.
					Singleton50.Apply(figure3, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num10));
					Banner.Apply(pathSegmentCollection3, BorderSlot.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num10, InstanceHolder103.Invoke(ref rect)), new System.Windows.Size(num10, num10), ValueTable.GetDouble(14496), ValueTable.Get(14504) != 0, (SweepDirection)ValueTable.Get(14508), ValueTable.Get(14512) != 0));
					Banner.Apply(pathSegmentCollection3, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num10, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14516) != 0));
					Banner.Apply(pathSegmentCollection3, BorderSlot.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num10), new System.Windows.Size(num10, num10), ValueTable.GetDouble(14520), ValueTable.Get(14528) != 0, (SweepDirection)ValueTable.Get(14532), ValueTable.Get(14536) != 0));
					Banner.Apply(pathSegmentCollection3, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num10), ValueTable.Get(14540) != 0));
					Banner.Apply(pathSegmentCollection3, BorderSlot.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num10, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), new System.Windows.Size(num10, num10), ValueTable.GetDouble(14544), ValueTable.Get(14552) != 0, (SweepDirection)ValueTable.Get(14556), ValueTable.Get(14560) != 0));
					Banner.Apply(pathSegmentCollection3, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num10, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14564) != 0));
					Banner.Apply(pathSegmentCollection3, BorderSlot.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num10), new System.Windows.Size(num10, num10), ValueTable.GetDouble(14568), ValueTable.Get(14576) != 0, (SweepDirection)ValueTable.Get(14580), ValueTable.Get(14584) != 0));
					Banner.Apply(pathSegmentCollection3, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num10), ValueTable.Get(14588) != 0));
					InstanceHolder105.Apply(figure3, pathSegmentCollection3);
					if ((int)this.Kind == ValueTable.Get(14592))
					{
						this.Render(drawingContext, pathGeometry3);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14596))
					{
						this.RenderStroked(drawingContext, pathGeometry3, rect);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14600))
					{
						this.RenderHighlighted(drawingContext, pathGeometry3, rect);
						return;
					}
				}
				else
				{
					if ((int)this.Kind == ValueTable.Get(14604))
					{
						// Corner-bracket branch: num12, the parameter times the smaller extent, is
						// the length of each bracket arm along both edges.
						double num11 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23098));
						double num12 = ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect)) * num11;
						// InstanceHolder02.Apply is given the geometry of the whole rect. In every
						// branch that calls it, Singleton45.Apply runs once on the same context
						// before that branch returns and no return comes in between; an early
						// return added here would leave the pair unmatched.
						InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
						// Stroke width is a ValueTable factor times num12 times a second looked-up
						// parameter, so it grows with the arm length: doubling the smaller extent
						// doubles the width.
						double num13 = ValueTable.GetDouble(14608) * num12 * CalloutShape.GetParameterValue(ResourceStrings.Resolve(23178));
						PathGeometry pathGeometry4 = TrackMode.Invoke();
						PathFigureCollection pathFigureCollection4 = InstanceHolder038.Invoke();
						InstanceHolder48.Apply(pathGeometry4, pathFigureCollection4);
						// Each bracket is its own PathFigure in the one collection, so the four
						// open shapes stay separate from one another yet are painted by a single
						// call.
						PathFigure figure4 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection4, figure4);
						// Example: origin (0, 0), extents 100 and 50, parameter 0.2, so num12 =
						// 10. The four figures run (0,10) to (0,0) to (10,0); (90,0) to (100,0) to
						// (100,10); (100,40) to (100,50) to (90,50); and (10,50) to (0,50) to
						// (0,40).
						Singleton50.Apply(figure4, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num12));
						PathSegmentCollection pathSegmentCollection4 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection4, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14616) != 0));
						Banner.Apply(pathSegmentCollection4, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num12, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14620) != 0));
						InstanceHolder105.Apply(figure4, pathSegmentCollection4);
						PathFigure figure5 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection4, figure5);
						Singleton50.Apply(figure5, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num12, InstanceHolder103.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection5 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection5, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14624) != 0));
						Banner.Apply(pathSegmentCollection5, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num12), ValueTable.Get(14628) != 0));
						InstanceHolder105.Apply(figure5, pathSegmentCollection5);
						PathFigure figure6 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection4, figure6);
						Singleton50.Apply(figure6, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num12));
						PathSegmentCollection pathSegmentCollection6 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection6, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14632) != 0));
						Banner.Apply(pathSegmentCollection6, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num12, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14636) != 0));
						InstanceHolder105.Apply(figure6, pathSegmentCollection6);
						PathFigure figure7 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection4, figure7);
						Singleton50.Apply(figure7, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num12, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection7 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection7, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14640) != 0));
						Banner.Apply(pathSegmentCollection7, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num12), ValueTable.Get(14644) != 0));
						InstanceHolder105.Apply(figure7, pathSegmentCollection7);
						// At or below the threshold no pen is made and nothing is drawn, but
						// Singleton45.Apply still runs below. The pen colour comes from
						// GetStrokeColor.
						if (num13 > ValueTable.GetDouble(14648))
						{
							TitleStyle.Apply(drawingContext, null, NoteKind.Invoke(BrushCache.Invoke(GetStrokeColor().ColorName), num13), pathGeometry4);
						}
						Singleton45.Apply(drawingContext);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14656))
					{
						// Corner-band branch: num15 is the arm length, the parameter times the
						// smaller extent, and num16 below is the band thickness.
						double num14 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23098));
						double num15 = ((RectHeightReader.Invoke(ref rect) < RectBottomReader.Invoke(ref rect)) ? RectHeightReader.Invoke(ref rect) : RectBottomReader.Invoke(ref rect)) * num14;
						InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
						// num16 uses the same second parameter as the bracket stroke width above
						// but without that branch's ValueTable factor, so a parameter of 0.25 with
						// num15 of 20 gives a thickness of 5.
						double num16 = num15 * CalloutShape.GetParameterValue(ResourceStrings.Resolve(23178));
						PathGeometry pathGeometry5 = TrackMode.Invoke();
						PathFigureCollection pathFigureCollection5 = InstanceHolder038.Invoke();
						InstanceHolder48.Apply(pathGeometry5, pathFigureCollection5);
						PathFigure figure8 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection5, figure8);
						// The top-left band starts and ends at the corner itself. With origin (0,
						// 0), num15 = 20 and num16 = 5 its points are (0,0), (20,0), (15,5),
						// (5,5), (5,15), (0,20), back to (0,0): an L of thickness 5 whose arm ends
						// are cut at 45 degrees.
						Singleton50.Apply(figure8, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection8 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num15, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14660) != 0));
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num15 - num16, InstanceHolder103.Invoke(ref rect) + num16), ValueTable.Get(14664) != 0));
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num16, InstanceHolder103.Invoke(ref rect) + num16), ValueTable.Get(14668) != 0));
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num16, InstanceHolder103.Invoke(ref rect) + num15 - num16), ValueTable.Get(14672) != 0));
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num15), ValueTable.Get(14676) != 0));
						Banner.Apply(pathSegmentCollection8, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14680) != 0));
						InstanceHolder105.Apply(figure8, pathSegmentCollection8);
						// The other three figures mirror that band at the top-right, bottom-right
						// and bottom-left corners, each starting and ending at its own corner of
						// the rect, with the same num15 and num16.
						PathFigure figure9 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection5, figure9);
						Singleton50.Apply(figure9, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection9 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + num15), ValueTable.Get(14684) != 0));
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num16, InstanceHolder103.Invoke(ref rect) + num15 - num16), ValueTable.Get(14688) != 0));
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num16, InstanceHolder103.Invoke(ref rect) + num16), ValueTable.Get(14692) != 0));
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num15 + num16, InstanceHolder103.Invoke(ref rect) + num16), ValueTable.Get(14696) != 0));
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num15, InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14700) != 0));
						Banner.Apply(pathSegmentCollection9, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14704) != 0));
						InstanceHolder105.Apply(figure9, pathSegmentCollection9);
						PathFigure figure10 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection5, figure10);
						Singleton50.Apply(figure10, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection10 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num15, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14708) != 0));
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num15 + num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num16), ValueTable.Get(14712) != 0));
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num16), ValueTable.Get(14716) != 0));
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect) - num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num15 + num16), ValueTable.Get(14720) != 0));
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num15), ValueTable.Get(14724) != 0));
						Banner.Apply(pathSegmentCollection10, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14728) != 0));
						InstanceHolder105.Apply(figure10, pathSegmentCollection10);
						PathFigure figure11 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection5, figure11);
						Singleton50.Apply(figure11, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)));
						PathSegmentCollection pathSegmentCollection11 = InstanceHolder006.Invoke();
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num15), ValueTable.Get(14732) != 0));
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num15 + num16), ValueTable.Get(14736) != 0));
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num16), ValueTable.Get(14740) != 0));
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num15 - num16, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - num16), ValueTable.Get(14744) != 0));
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + num15, InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14748) != 0));
						Banner.Apply(pathSegmentCollection11, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14752) != 0));
						InstanceHolder105.Apply(figure11, pathSegmentCollection11);
						// Filled only, with no pen, in the colour of GetFillColor.
						TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFillColor().ColorName), null, pathGeometry5);
						Singleton45.Apply(drawingContext);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14756))
					{
						// A second trio of Kinds uses the same AnchorPoint geometry and the same
						// three painters as the first three tests of the method.
						Geometry shapeGeometry12 = AnchorPoint.Invoke(rect);
						this.Render(drawingContext, shapeGeometry12);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14760))
					{
						Geometry shapeGeometry13 = AnchorPoint.Invoke(rect);
						this.RenderStroked(drawingContext, shapeGeometry13, rect);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14764))
					{
						Geometry shapeGeometry14 = AnchorPoint.Invoke(rect);
						this.RenderHighlighted(drawingContext, shapeGeometry14, rect);
						return;
					}
					if ((int)this.Kind == ValueTable.Get(14768) || (int)this.Kind == ValueTable.Get(14772) || (int)this.Kind == ValueTable.Get(14776))
					{
						// Triangle family: the points are the bottom-left corner, the bottom-right
						// corner and an apex on the top edge at a ValueTable fraction of the
						// horizontal extent, with the last piece returning to the bottom-left
						// start.
						PathGeometry pathGeometry6 = TrackMode.Invoke();
						PathFigureCollection pathFigureCollection6 = InstanceHolder038.Invoke();
						InstanceHolder48.Apply(pathGeometry6, pathFigureCollection6);
						PathSegmentCollection pathSegmentCollection12 = InstanceHolder006.Invoke();
						PathFigure figure12 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection6, figure12);
						Singleton50.Apply(figure12, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)));
						Banner.Apply(pathSegmentCollection12, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14780) != 0));
						Banner.Apply(pathSegmentCollection12, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + ValueTable.GetDouble(14784) * RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14792) != 0));
						Banner.Apply(pathSegmentCollection12, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14796) != 0));
						InstanceHolder105.Apply(figure12, pathSegmentCollection12);
						if ((int)this.Kind == ValueTable.Get(14800))
						{
							this.Render(drawingContext, pathGeometry6);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14804))
						{
							this.RenderStroked(drawingContext, pathGeometry6, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14808))
						{
							this.RenderHighlighted(drawingContext, pathGeometry6, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14812) || (int)this.Kind == ValueTable.Get(14816) || (int)this.Kind == ValueTable.Get(14820))
					{
						// Right triangle with its right angle at the bottom-left: top-left corner,
						// bottom-left, bottom-right, back to top-left. For a rect at (0, 0) with
						// extents 80 and 40 the points are (0,0), (0,40), (80,40), (0,0).
						PathGeometry pathGeometry7 = TrackMode.Invoke();
						PathFigureCollection pathFigureCollection7 = InstanceHolder038.Invoke();
						InstanceHolder48.Apply(pathGeometry7, pathFigureCollection7);
						PathSegmentCollection pathSegmentCollection13 = InstanceHolder006.Invoke();
						PathFigure figure13 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection7, figure13);
						Singleton50.Apply(figure13, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)));
						Banner.Apply(pathSegmentCollection13, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14824) != 0));
						Banner.Apply(pathSegmentCollection13, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14828) != 0));
						Banner.Apply(pathSegmentCollection13, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14832) != 0));
						InstanceHolder105.Apply(figure13, pathSegmentCollection13);
						if ((int)this.Kind == ValueTable.Get(14836))
						{
							this.Render(drawingContext, pathGeometry7);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14840))
						{
							this.RenderStroked(drawingContext, pathGeometry7, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14844))
						{
							this.RenderHighlighted(drawingContext, pathGeometry7, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14848) || (int)this.Kind == ValueTable.Get(14852) || (int)this.Kind == ValueTable.Get(14856))
					{
						// Mirror of the previous triangle with its right angle at the
						// bottom-right: top-right, bottom-right, bottom-left, back to top-right,
						// which for the same rect is (80,0), (80,40), (0,40), (80,0).
						PathGeometry pathGeometry8 = TrackMode.Invoke();
						PathFigureCollection pathFigureCollection8 = InstanceHolder038.Invoke();
						InstanceHolder48.Apply(pathGeometry8, pathFigureCollection8);
						PathSegmentCollection pathSegmentCollection14 = InstanceHolder006.Invoke();
						PathFigure figure14 = InstanceHolder040.Invoke();
						InstanceHolder017.Apply(pathFigureCollection8, figure14);
						Singleton50.Apply(figure14, new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)));
						Banner.Apply(pathSegmentCollection14, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14860) != 0));
						Banner.Apply(pathSegmentCollection14, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect)), ValueTable.Get(14864) != 0));
						Banner.Apply(pathSegmentCollection14, ZIndexRule.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect)), ValueTable.Get(14868) != 0));
						InstanceHolder105.Apply(figure14, pathSegmentCollection14);
						if ((int)this.Kind == ValueTable.Get(14872))
						{
							this.Render(drawingContext, pathGeometry8);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14876))
						{
							this.RenderStroked(drawingContext, pathGeometry8, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14880))
						{
							this.RenderHighlighted(drawingContext, pathGeometry8, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14884) || (int)this.Kind == ValueTable.Get(14888) || (int)this.Kind == ValueTable.Get(14892))
					{
						// The int cast truncates the parameter toward zero, so 2.9 becomes 2 and
						// -1.5 becomes -1, before CreateArrowGeometry receives it with the rect
						// and a ValueTable flag.
						int value = (int)CalloutShape.GetParameterValue(ResourceStrings.Resolve(23268));
						Geometry geometry3 = CalloutShape.CreateArrowGeometry(value, rect, ValueTable.Get(14896) != 0);
						if ((int)this.Kind == ValueTable.Get(14900))
						{
							this.Render(drawingContext, geometry3);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14904))
						{
							this.RenderStroked(drawingContext, geometry3, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14908))
						{
							this.RenderHighlighted(drawingContext, geometry3, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14912) || (int)this.Kind == ValueTable.Get(14916) || (int)this.Kind == ValueTable.Get(14920))
					{
						// This and the two arrow groups after it repeat the group above; each
						// reads its own ValueTable entry for the flag passed as the third argument
						// to CreateArrowGeometry.
						int value2 = (int)CalloutShape.GetParameterValue(ResourceStrings.Resolve(23268));
						Geometry geometry4 = CalloutShape.CreateArrowGeometry(value2, rect, ValueTable.Get(14924) != 0);
						if ((int)this.Kind == ValueTable.Get(14928))
						{
							this.Render(drawingContext, geometry4);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14932))
						{
							this.RenderStroked(drawingContext, geometry4, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14936))
						{
							this.RenderHighlighted(drawingContext, geometry4, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14940) || (int)this.Kind == ValueTable.Get(14944) || (int)this.Kind == ValueTable.Get(14948))
					{
						int value3 = (int)CalloutShape.GetParameterValue(ResourceStrings.Resolve(23268));
						Geometry geometry5 = CalloutShape.CreateArrowGeometry(value3, rect, ValueTable.Get(14952) != 0);
						if ((int)this.Kind == ValueTable.Get(14956))
						{
							this.Render(drawingContext, geometry5);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14960))
						{
							this.RenderStroked(drawingContext, geometry5, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14964))
						{
							this.RenderHighlighted(drawingContext, geometry5, rect);
							return;
						}
					}
					else if ((int)this.Kind == ValueTable.Get(14968) || (int)this.Kind == ValueTable.Get(14972) || (int)this.Kind == ValueTable.Get(14976))
					{
						int value4 = (int)CalloutShape.GetParameterValue(ResourceStrings.Resolve(23268));
						Geometry geometry6 = CalloutShape.CreateArrowGeometry(value4, rect, ValueTable.Get(14980) != 0);
						if ((int)this.Kind == ValueTable.Get(14984))
						{
							this.Render(drawingContext, geometry6);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14988))
						{
							this.RenderStroked(drawingContext, geometry6, rect);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(14992))
						{
							this.RenderHighlighted(drawingContext, geometry6, rect);
							return;
						}
					}
					else
					{
						if ((int)this.Kind == ValueTable.Get(14996) || (int)this.Kind == ValueTable.Get(15000) || (int)this.Kind == ValueTable.Get(15004) || (int)this.Kind == ValueTable.Get(15008) || (int)this.Kind == ValueTable.Get(15012))
						{
							// Five Kinds draw one pen stroke across the rect. The width factor
							// starts at CalloutShape.MinZoom and an inner test that matches
							// replaces it with that test's ValueTable value; if none matches,
							// MinZoom stays.
							double num17 = CalloutShape.MinZoom;
							if ((int)this.Kind == ValueTable.Get(15016))
							{
								num17 = ValueTable.GetDouble(15020);
							}
							else if ((int)this.Kind == ValueTable.Get(15028))
							{
								num17 = ValueTable.GetDouble(15032);
							}
							else if ((int)this.Kind == ValueTable.Get(15040))
							{
								num17 = ValueTable.GetDouble(15044);
							}
							else if ((int)this.Kind == ValueTable.Get(15052))
							{
								num17 = ValueTable.GetDouble(15056);
							}
							else if ((int)this.Kind == ValueTable.Get(15064))
							{
								num17 = ValueTable.GetDouble(15068);
							}
							// Pen width is that factor times the vertical extent, so a rect twice
							// as tall gets a pen twice as wide; with a vertical extent of 40 and a
							// factor f the width is 40f.
							double num18 = num17 * RectBottomReader.Invoke(ref rect);
							// The pen takes its colour from GetFourthBounds and is then changed in
							// place by Flag.Apply, by SingletonHolder68.Apply with a PenLineCap
							// from ValueTable, and by InstanceHolder222.Apply on what
							// InstanceHolder0510.Apply returns for it, together with a new value
							// from InstanceHolder192.Invoke.
							System.Windows.Media.Pen pen = NoteKind.Invoke(BrushCache.Invoke(GetFourthBounds().ColorName), num18);
							Flag.Apply(pen, SingletonHolder42.Invoke());
							SingletonHolder68.Apply(pen, (System.Windows.Media.PenLineCap)ValueTable.Get(15076));
							InstanceHolder222.Apply(InstanceHolder0510.Apply(pen), InstanceHolder192.Invoke());
							// For the Kind equal to this entry no NudgeStep call runs. Other Kinds
							// pass ValueTable values one by one to NudgeStep.Apply on what
							// InstanceHolder046.Apply returns, two values or four for the last
							// inner test; a Kind matching none of the inner tests passes none.
							if ((int)this.Kind != ValueTable.Get(15080))
							{
								if ((int)this.Kind == ValueTable.Get(15084))
								{
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15088));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15096));
								}
								else if ((int)this.Kind == ValueTable.Get(15104))
								{
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15108));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15116));
								}
								else if ((int)this.Kind == ValueTable.Get(15124))
								{
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15128));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15136));
								}
								else if ((int)this.Kind == ValueTable.Get(15144))
								{
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15148));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15156));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15164));
									NudgeStep.Apply(InstanceHolder046.Apply(InstanceHolder0510.Apply(pen)), ValueTable.GetDouble(15172));
								}
							}
							// The pen is used once, in Key.Apply between a point on the left edge
							// and one on the right edge, each at its own ValueTable fraction of
							// the vertical extent below the top, so the stroke spans the whole
							// horizontal extent.
							Key.Apply(drawingContext, pen, new System.Windows.Point(SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15180) * RectBottomReader.Invoke(ref rect)), new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + RectHeightReader.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15188) * RectBottomReader.Invoke(ref rect)));
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15196))
						{
							// Row of equal boxes: num19 starts at MinZoom and may be replaced by a
							// ValueTable value; num20 is that factor times the vertical extent and
							// serves as both box width num21 and box height, and num22, a
							// parameter times num20, is the distance from one box's left edge to
							// the next.
							double num19 = CalloutShape.MinZoom;
							if ((int)this.Kind == ValueTable.Get(15200))
							{
								num19 = ValueTable.GetDouble(15204);
							}
							double num20 = num19 * RectBottomReader.Invoke(ref rect);
							double num21 = num20;
							double num22 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23399)) * num20;
							// With a horizontal extent of 100 and num22 of 30 the quotient is
							// about 3.33; the ValueTable term is added before the int cast
							// truncates toward zero, so the count changes only when the sum
							// crosses a whole number. num22 must not be zero: the quotient would
							// be infinite or NaN, and C# leaves the int value of that unspecified.
							int num23 = (int)(ValueTable.GetDouble(15212) + RectHeightReader.Invoke(ref rect) / num22);
							InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
							// i starts at and steps by ValueTable values and the loop stops only
							// once i reaches num23, so the step has to be positive for the loop to
							// finish.
							int i = ValueTable.Get(15220);
							while (i < num23)
							{
								Rect rect2 = default(Rect);
								// Box i sits i spacings right of the left edge, at a ValueTable
								// fraction of the vertical extent less a ValueTable multiple of
								// the box height. Example: left edge 0, num22 of 30 and i = 2 give
								// x = 60.
								InstanceHolder01.Invoke(ref rect2, SingletonHolder84.Invoke(ref rect) + i * num22, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15224) * RectBottomReader.Invoke(ref rect) - ValueTable.GetDouble(15232) * num20, num21, num20);
								Geometry geometry7 = AnchorPoint.Invoke(rect2);
								// Each box is filled on its own with GetFourthBounds colour and no
								// pen, using AnchorPoint geometry built from rect2 rather than
								// from the main rect.
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFourthBounds().ColorName), null, geometry7);
								i += ValueTable.Get(15240);
							}
							Singleton45.Apply(drawingContext);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15244))
						{
							// Row of four-point shapes: num25 is the shape height, the factor
							// times the vertical extent, and num26 and num27 below are ValueTable
							// multiples of it, used as the offset of the upper corner and the step
							// between copies.
							double num24 = CalloutShape.MinZoom;
							if ((int)this.Kind == ValueTable.Get(15248))
							{
								num24 = ValueTable.GetDouble(15252);
							}
							double num25 = num24 * RectBottomReader.Invoke(ref rect);
							double num26 = num25 * ValueTable.GetDouble(15260);
							double num27 = num25 * ValueTable.GetDouble(15268);
							// num28 counts copies the same way as the box row: the ValueTable term
							// plus the horizontal extent over the step num27, truncated by the
							// cast; num27 must not be zero for the same reason.
							int num28 = (int)(ValueTable.GetDouble(15276) + RectHeightReader.Invoke(ref rect) / num27);
							InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
							int j = ValueTable.Get(15284);
							while (j < num28)
							{
								PathGeometry pathGeometry9 = TrackMode.Invoke();
								PathFigureCollection pathFigureCollection9 = InstanceHolder038.Invoke();
								InstanceHolder48.Apply(pathGeometry9, pathFigureCollection9);
								PathSegmentCollection pathSegmentCollection15 = InstanceHolder006.Invoke();
								PathFigure figure15 = InstanceHolder040.Invoke();
								InstanceHolder017.Apply(pathFigureCollection9, figure15);
								System.Windows.Point point = default(System.Windows.Point);
								// Each copy starts at the left edge plus j steps, with its base at
								// a ValueTable fraction of the vertical extent plus a multiple of
								// num25. With num27 = 25 and j = 3 the start x is the left edge
								// plus 75.
								SingletonHolder483.Invoke(ref point, SingletonHolder84.Invoke(ref rect) + j * num27, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15288) * RectBottomReader.Invoke(ref rect) + ValueTable.GetDouble(15296) * num25);
								Singleton50.Apply(figure15, point);
								// From start point P the outline goes right along the base by a
								// ValueTable multiple of num25, up num25 to P.x + num26, left by
								// another multiple of num25 at that height, and back to P, so
								// every copy is num25 tall.
								Banner.Apply(pathSegmentCollection15, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point) + ValueTable.GetDouble(15304) * num25, PointYReader.Invoke(ref point)), ValueTable.Get(15312) != 0));
								Banner.Apply(pathSegmentCollection15, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point) + num26, PointYReader.Invoke(ref point) - num25), ValueTable.Get(15316) != 0));
								Banner.Apply(pathSegmentCollection15, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point) + num26 - ValueTable.GetDouble(15320) * num25, PointYReader.Invoke(ref point) - num25), ValueTable.Get(15328) != 0));
								Banner.Apply(pathSegmentCollection15, ZIndexRule.Invoke(point, ValueTable.Get(15332) != 0));
								InstanceHolder105.Apply(figure15, pathSegmentCollection15);
								// Every copy gets a fresh PathGeometry and its own fill call in
								// GetFourthBounds colour with no pen, instead of one combined
								// path.
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFourthBounds().ColorName), null, pathGeometry9);
								j += ValueTable.Get(15336);
							}
							Singleton45.Apply(drawingContext);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15340))
						{
							// num30 is the width of one step along the path and the base of num31,
							// the stroke width, which is num30 times a looked-up parameter. All
							// vertices go into a single figure, so the steps form one connected
							// path.
							double num29 = CalloutShape.MinZoom;
							if ((int)this.Kind == ValueTable.Get(15344))
							{
								num29 = ValueTable.GetDouble(15348);
							}
							double num30 = num29 * RectBottomReader.Invoke(ref rect);
							double num31 = num30 * CalloutShape.GetParameterValue(ResourceStrings.Resolve(23503));
							// num32 counts steps from the horizontal extent over num30, truncated
							// after the ValueTable term is added; num30 must not be zero, as in
							// the box row.
							int num32 = (int)(ValueTable.GetDouble(15356) + RectHeightReader.Invoke(ref rect) / num30);
							InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
							PathGeometry pathGeometry10 = TrackMode.Invoke();
							PathFigureCollection pathFigureCollection10 = InstanceHolder038.Invoke();
							InstanceHolder48.Apply(pathGeometry10, pathFigureCollection10);
							PathSegmentCollection pathSegmentCollection16 = InstanceHolder006.Invoke();
							PathFigure figure16 = InstanceHolder040.Invoke();
							InstanceHolder017.Apply(pathFigureCollection10, figure16);
							System.Windows.Point point2 = default(System.Windows.Point);
							// The start point lies left of the rect by a ValueTable multiple of
							// num30, at a fraction of the vertical extent plus a multiple of
							// num30.
							SingletonHolder483.Invoke(ref point2, SingletonHolder84.Invoke(ref rect) - ValueTable.GetDouble(15364) * num30, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15372) * RectBottomReader.Invoke(ref rect) + ValueTable.GetDouble(15380) * num30);
							Singleton50.Apply(figure16, point2);
							int k = ValueTable.Get(15388);
							while (k < num32)
							{
								System.Windows.Point point3 = default(System.Windows.Point);
								// Vertex k sits (k + a ValueTable term) steps right of that same
								// left offset; Plaque.Invoke receives this x and
								// SingletonHolder033.Invoke, below, one of two y values, both on
								// point3 before it becomes a segment end.
								Plaque.Invoke(ref point3, SingletonHolder84.Invoke(ref rect) - ValueTable.GetDouble(15392) * num30 + (k + ValueTable.Get(15400)) * num30);
								// The height depends on whether k is a multiple of a ValueTable
								// value: multiples take a fraction of the vertical extent minus a
								// multiple of num30, other indices a fraction plus a multiple.
								if (k % ValueTable.Get(15404) == 0)
								{
									SingletonHolder033.Invoke(ref point3, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15408) * RectBottomReader.Invoke(ref rect) - ValueTable.GetDouble(15416) * num30);
								}
								else
								{
									SingletonHolder033.Invoke(ref point3, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15424) * RectBottomReader.Invoke(ref rect) + ValueTable.GetDouble(15432) * num30);
								}
								Banner.Apply(pathSegmentCollection16, ZIndexRule.Invoke(point3, ValueTable.Get(15440) != 0));
								k += ValueTable.Get(15444);
							}
							InstanceHolder105.Apply(figure16, pathSegmentCollection16);
							// This path is stroked only, with width num31 in GetFourthBounds
							// colour and no brush.
							TitleStyle.Apply(drawingContext, null, NoteKind.Invoke(BrushCache.Invoke(GetFourthBounds().ColorName), num31), pathGeometry10);
							Singleton45.Apply(drawingContext);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15448))
						{
							// Unlike its neighbours this branch keeps num33 at MinZoom for every
							// Kind. num34 is the horizontal step, num35 the stroke width, and
							// num36 the step count from the horizontal extent over num34,
							// truncated after the ValueTable term is added.
							double num33 = CalloutShape.MinZoom;
							double num34 = num33 * RectBottomReader.Invoke(ref rect);
							double num35 = num34 * CalloutShape.GetParameterValue(ResourceStrings.Resolve(23503));
							int num36 = (int)(ValueTable.GetDouble(15452) + RectHeightReader.Invoke(ref rect) / num34);
							InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
							PathGeometry pathGeometry11 = TrackMode.Invoke();
							PathFigureCollection pathFigureCollection11 = InstanceHolder038.Invoke();
							InstanceHolder48.Apply(pathGeometry11, pathFigureCollection11);
							PathSegmentCollection pathSegmentCollection17 = InstanceHolder006.Invoke();
							PathFigure figure17 = InstanceHolder040.Invoke();
							InstanceHolder017.Apply(pathFigureCollection11, figure17);
							System.Windows.Point point4 = default(System.Windows.Point);
							SingletonHolder483.Invoke(ref point4, SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15460) * RectBottomReader.Invoke(ref rect));
							Singleton50.Apply(figure17, point4);
							int l = ValueTable.Get(15468);
							while (l < num36)
							{
								SweepDirection sweepDirection;
								// The SweepDirection is chosen per step by whether l is a multiple
								// of a ValueTable value, the same test the previous branch used
								// for heights, so successive pieces can get different directions.
								if (l % ValueTable.Get(15472) == 0)
								{
									sweepDirection = (SweepDirection)ValueTable.Get(15476);
								}
								else
								{
									sweepDirection = (SweepDirection)ValueTable.Get(15480);
								}
								// Each BorderSlot piece ends at the left edge plus (l + a
								// ValueTable term) steps, all at the same fraction of the vertical
								// extent, with a Size made of ValueTable multiples of num34; only
								// the end x and the sweep change between pieces.
								Banner.Apply(pathSegmentCollection17, BorderSlot.Invoke(new System.Windows.Point(SingletonHolder84.Invoke(ref rect) + (l + ValueTable.Get(15484)) * num34, InstanceHolder103.Invoke(ref rect) + ValueTable.GetDouble(15488) * RectBottomReader.Invoke(ref rect)), new System.Windows.Size(ValueTable.GetDouble(15496) * num34, ValueTable.GetDouble(15504) * num34), ValueTable.GetDouble(15512), ValueTable.Get(15520) != 0, sweepDirection, ValueTable.Get(15524) != 0));
								l += ValueTable.Get(15528);
							}
							InstanceHolder105.Apply(figure17, pathSegmentCollection17);
							// Painted with a pen of width num35 in GetFourthBounds colour and no
							// brush.
							TitleStyle.Apply(drawingContext, null, NoteKind.Invoke(BrushCache.Invoke(GetFourthBounds().ColorName), num35), pathGeometry11);
							Singleton45.Apply(drawingContext);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15532) || (int)this.Kind == ValueTable.Get(15536))
						{
							// Only here does the ratio currentScale / referenceScale enter,
							// scaling both the shape size num37 and the spacing num38: with
							// currentScale 2, referenceScale 1 and a parameter of 3, num37 is 6.
							// referenceScale must not be zero, or both become infinite or NaN.
							double num37 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23538)) * (currentScale / referenceScale);
							double num38 = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23604)) * (currentScale / referenceScale);
							// Rows come from the vertical extent and columns from the horizontal
							// one, both divided by num38 and truncated after adding a ValueTable
							// term; a rect 100 tall with num38 of 20 gives 5 plus that term before
							// truncation.
							int num39 = (int)(ValueTable.GetDouble(15540) + RectBottomReader.Invoke(ref rect) / num38);
							int num40 = (int)(ValueTable.GetDouble(15548) + RectHeightReader.Invoke(ref rect) / num38);
							InstanceHolder02.Apply(drawingContext, InstanceHolder016.Invoke(rect));
							int m = ValueTable.Get(15556);
							while (m < num39)
							{
								int num41 = ValueTable.Get(15560);
								while (num41 < num40)
								{
									System.Windows.Point point5 = default(System.Windows.Point);
									// Columns advance right from the left edge and rows climb up
									// from the bottom edge, each offset first by num37. Example:
									// origin (0, 0), vertical extent 100, num37 6, num38 20, row
									// 1, column 2: x = 6 + 40 = 46 and y = 100 - (6 + 20) = 74.
									SingletonHolder483.Invoke(ref point5, num37 + num41 * num38 + SingletonHolder84.Invoke(ref rect), InstanceHolder103.Invoke(ref rect) + RectBottomReader.Invoke(ref rect) - (num37 + m * num38));
									Geometry geometry8 = null;
									// The Kind matching this entry gets SingletonHolder59 geometry
									// from the centre point with num37 passed twice; the other
									// Kind of the pair gets a diamond path.
									if ((int)this.Kind == ValueTable.Get(15564))
									{
										geometry8 = SingletonHolder59.Invoke(point5, num37, num37);
									}
									else
									{
										PathGeometry pathGeometry12 = TrackMode.Invoke();
										PathFigureCollection pathFigureCollection12 = InstanceHolder038.Invoke();
										InstanceHolder48.Apply(pathGeometry12, pathFigureCollection12);
										PathSegmentCollection pathSegmentCollection18 = InstanceHolder006.Invoke();
										PathFigure figure18 = InstanceHolder040.Invoke();
										InstanceHolder017.Apply(pathFigureCollection12, figure18);
										System.Windows.Point point6 = default(System.Windows.Point);
										// The diamond's vertices sit num37 above, left of, below
										// and right of the centre, and the last piece returns to
										// the top vertex point6. With centre (46, 74) and num37 6:
										// (46,68), (40,74), (46,80), (52,74), back to (46,68).
										SingletonHolder483.Invoke(ref point6, InstanceHolder094.Invoke(ref point5), PointYReader.Invoke(ref point5) - num37);
										Singleton50.Apply(figure18, point6);
										Banner.Apply(pathSegmentCollection18, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point5) - num37, PointYReader.Invoke(ref point5)), ValueTable.Get(15568) != 0));
										Banner.Apply(pathSegmentCollection18, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point5), PointYReader.Invoke(ref point5) + num37), ValueTable.Get(15572) != 0));
										Banner.Apply(pathSegmentCollection18, ZIndexRule.Invoke(new System.Windows.Point(InstanceHolder094.Invoke(ref point5) + num37, PointYReader.Invoke(ref point5)), ValueTable.Get(15576) != 0));
										Banner.Apply(pathSegmentCollection18, ZIndexRule.Invoke(point6, ValueTable.Get(15580) != 0));
										InstanceHolder105.Apply(figure18, pathSegmentCollection18);
										geometry8 = pathGeometry12;
									}
									// Each grid cell is filled separately in GetFillColor colour
									// with no pen, so this call runs once per row and column pair.
									TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFillColor().ColorName), null, geometry8);
									num41 += ValueTable.Get(15584);
								}
								m += ValueTable.Get(15588);
							}
							Singleton45.Apply(drawingContext);
							return;
						}
						if ((int)this.Kind == ValueTable.Get(15592) || (int)this.Kind == ValueTable.Get(15596) || (int)this.Kind == ValueTable.Get(15600) || (int)this.Kind == ValueTable.Get(15604) || (int)this.Kind == ValueTable.Get(15608) || (int)this.Kind == ValueTable.Get(15612) || (int)this.Kind == ValueTable.Get(15616) || (int)this.Kind == ValueTable.Get(15620) || (int)this.Kind == ValueTable.Get(15624) || (int)this.Kind == ValueTable.Get(15628) || (int)this.Kind == ValueTable.Get(15632) || (int)this.Kind == ValueTable.Get(15636) || (int)this.Kind == ValueTable.Get(15640) || (int)this.Kind == ValueTable.Get(15644) || (int)this.Kind == ValueTable.Get(15648) || (int)this.Kind == ValueTable.Get(15652) || (int)this.Kind == ValueTable.Get(15656) || (int)this.Kind == ValueTable.Get(15660))
						{
							// Eighteen Kinds share one geometry from CreateWaveGeometry, given the
							// int-truncated parameter, a double scaling parameter and the rect;
							// the three tests below split them six per painter.
							int value5 = (int)CalloutShape.GetParameterValue(ResourceStrings.Resolve(23268));
							double scaling = CalloutShape.GetParameterValue(ResourceStrings.Resolve(23732));
							Geometry geometry9 = this.CreateWaveGeometry(value5, scaling, rect);
							if ((int)this.Kind == ValueTable.Get(15664) || (int)this.Kind == ValueTable.Get(15668) || (int)this.Kind == ValueTable.Get(15672) || (int)this.Kind == ValueTable.Get(15676) || (int)this.Kind == ValueTable.Get(15680) || (int)this.Kind == ValueTable.Get(15684))
							{
								this.Render(drawingContext, geometry9);
								return;
							}
							if ((int)this.Kind == ValueTable.Get(15688) || (int)this.Kind == ValueTable.Get(15692) || (int)this.Kind == ValueTable.Get(15696) || (int)this.Kind == ValueTable.Get(15700) || (int)this.Kind == ValueTable.Get(15704) || (int)this.Kind == ValueTable.Get(15708))
							{
								this.RenderStroked(drawingContext, geometry9, rect);
								return;
							}
							// No return follows this painter call; the method still ends here
							// because every later test sits in else branches.
							if ((int)this.Kind == ValueTable.Get(15712) || (int)this.Kind == ValueTable.Get(15716) || (int)this.Kind == ValueTable.Get(15720) || (int)this.Kind == ValueTable.Get(15724) || (int)this.Kind == ValueTable.Get(15728) || (int)this.Kind == ValueTable.Get(15732))
							{
								this.RenderHighlighted(drawingContext, geometry9, rect);
							}
						}
						else if ((int)this.Kind != ValueTable.Get(15736))
						{
							// Reached only when Kind differs from the ValueTable entry tested just
							// above, so a Kind equal to it draws nothing. These first two tests
							// paint the plain AnchorPoint and InstanceHolder016 geometries with
							// RenderHighlighted only.
							if ((int)this.Kind == ValueTable.Get(15740))
							{
								Geometry geometry8 = AnchorPoint.Invoke(rect);
								this.RenderHighlighted(drawingContext, geometry8, rect);
							}
							else if ((int)this.Kind == ValueTable.Get(15744))
							{
								Geometry geometry8 = InstanceHolder016.Invoke(rect);
								this.RenderHighlighted(drawingContext, geometry8, rect);
							}
							else if ((int)this.Kind == ValueTable.Get(15748))
							{
								Geometry geometry10 = InstanceHolder016.Invoke(rect);
								// The frame is moved by ShiftNorth before ComputeBounds, giving a
								// second rect whose geometry GeometryCombiner merges with the
								// first under a GeometryCombineMode read from ValueTable. The
								// result is filled in GetFirstBounds colour with no pen.
								Geometry geometry11 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftNorth(frame)));
								Geometry geometry12 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15752), geometry10, geometry11);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry12);
							}
							else if ((int)this.Kind == ValueTable.Get(15756))
							{
								Geometry geometry13 = InstanceHolder016.Invoke(rect);
								// The remaining directions repeat those three steps with
								// ShiftSouth, ShiftEast, ShiftWest, ShiftNorthEast and
								// ShiftSouthEast, each reading its own ValueTable entry for the
								// combine mode.
								Geometry geometry14 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftSouth(frame)));
								Geometry geometry15 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15760), geometry13, geometry14);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry15);
							}
							else if ((int)this.Kind == ValueTable.Get(15764))
							{
								Geometry geometry16 = InstanceHolder016.Invoke(rect);
								Geometry geometry17 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftEast(frame)));
								Geometry geometry18 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15768), geometry16, geometry17);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry18);
							}
							else if ((int)this.Kind == ValueTable.Get(15772))
							{
								Geometry geometry19 = InstanceHolder016.Invoke(rect);
								Geometry geometry20 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftWest(frame)));
								Geometry geometry21 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15776), geometry19, geometry20);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry21);
							}
							else if ((int)this.Kind == ValueTable.Get(15780))
							{
								Geometry geometry22 = InstanceHolder016.Invoke(rect);
								Geometry geometry23 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftNorthEast(frame)));
								Geometry geometry24 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15784), geometry22, geometry23);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry24);
							}
							else if ((int)this.Kind == ValueTable.Get(15788))
							{
								Geometry geometry25 = InstanceHolder016.Invoke(rect);
								Geometry geometry26 = InstanceHolder016.Invoke(CalloutShape.ComputeBounds(CalloutShape.ShiftSouthEast(frame)));
								Geometry geometry27 = GeometryCombiner.Invoke((System.Windows.Media.GeometryCombineMode)ValueTable.Get(15792), geometry25, geometry26);
								TitleStyle.Apply(drawingContext, BrushCache.Invoke(GetFirstBounds().ColorName), null, geometry27);
							}
						}
					}
				}
			}
		}
	}
}
