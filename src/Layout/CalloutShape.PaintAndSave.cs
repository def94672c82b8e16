/*
 * Paints a callout shape into a WPF DrawingContext, builds star-like polygon outlines around a
 * point inside a bounds rectangle, copies a shape, and writes its kind, colour attributes and
 * frame readings into a nested dictionary. The render methods draw a geometry the caller has
 * already built. The two geometry builders return null when count is below a table threshold, so
 * callers must check before rendering. Clone and WriteProperties both walk Attributes and Frames:
 * Clone copies them into a fresh instance, and WriteProperties serializes them through Logger
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
namespace Layout
{
internal partial class CalloutShape
{
public static Rect ComputeBounds(Rectangle2 bounds)
{
// Flips the vertical axis, so the new top is the negated bottom edge; for example Y=10 and
// Height=5 give a top of -15, with width and height unchanged.
return new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
}
public void Render(DrawingContext drawingContext, Geometry geometry)
{
drawingContext.DrawGeometry(new SolidColorBrush(GetFillColor().MediaColor), null, geometry);
}
public void RenderStroked(DrawingContext drawingContext, Geometry geometry, Rect bounds)
{
// Clipping to the geometry itself cuts off the half of the pen stroke that would fall outside the
// outline.
drawingContext.PushClip(geometry);
Pen pen =null;
// A pen is made only when the border width exceeds a table threshold; otherwise DrawGeometry gets
// a null pen and only fills.
if (GetBorderWidth() > ValueTable.GetDouble(15796))
{
// Thickness is the border width times a table factor times a scale that Logger derives from the
// bounds.
pen =new Pen(new SolidColorBrush(GetStrokeColor().MediaColor), ValueTable.GetDouble(15804) * GetBorderWidth() * Logger.GetStrokeScale(bounds));
}
drawingContext.DrawGeometry(new SolidColorBrush(GetFillColor().MediaColor), pen, geometry);
// Pop undoes the PushClip; without it, later drawing on this context would stay clipped.
drawingContext.Pop();
}
public void RenderHighlighted(DrawingContext drawingContext, Geometry geometry, Rect bounds)
{
drawingContext.PushClip(geometry);
Pen pen =null;
if (GetBorderWidth() > ValueTable.GetDouble(15812))
{
pen =new Pen(new SolidColorBrush(GetStrokeColor().MediaColor), ValueTable.GetDouble(15820) * GetBorderWidth() * Logger.GetStrokeScale(bounds));
}
// The null brush means only the outline is drawn, so nothing appears when no pen was made.
drawingContext.DrawGeometry(null, pen, geometry);
drawingContext.Pop();
}
public Geometry CreateArrowGeometry(int count, Rect bounds, bool upright)
{
if (count < ValueTable.Get(15828))
{
return null;
}
// The circle's radius comes from the bounds height, and its centre sits at table-given fractions
// of the bounds.
double radius =bounds.Height / ValueTable.GetDouble(15832);
Point center =new Point(bounds.X + ValueTable.GetDouble(15840) * bounds.Width, bounds.Y + ValueTable.GetDouble(15848) * bounds.Height);
PathGeometry geometry =new PathGeometry();
PathFigureCollection figures =new PathFigureCollection();
geometry.Figures =figures;
PathSegmentCollection segments =new PathSegmentCollection();
PathFigure figure =new PathFigure();
figures.Add(figure);
double startAngle =ValueTable.GetDouble(15856);
if (upright)
{
startAngle =ValueTable.GetDouble(15864);
}
else
{
// When not upright, the start angle is shifted by an amount divided by count, so the shift shrinks
// as count grows.
startAngle =ValueTable.GetDouble(15872) - ValueTable.GetDouble(15880) * (ValueTable.GetDouble(15888) / count);
}
// Y subtracts the sine because WPF's y axis grows downward.
figure.StartPoint =new Point(center.X + radius * Math.Cos(startAngle), center.Y - radius * Math.Sin(startAngle));
// Each pass adds one vertex, advancing the angle by a fixed table step divided by count; no
// closing segment is appended.
for (int i =ValueTable.Get(15896); i < count; i +=ValueTable.Get(15916))
{
double angle =startAngle + (i + ValueTable.Get(15900)) * (ValueTable.GetDouble(15904) / count);
Point point =new Point(center.X + radius * Math.Cos(angle), center.Y - radius * Math.Sin(angle));
segments.Add(new LineSegment(point, ValueTable.Get(15912) != 0));
}
figure.Segments =segments;
return geometry;
}
public Geometry CreateWaveGeometry(int count, double depth, Rect bounds)
{
if (count < ValueTable.Get(15920))
{
return null;
}
double step =ValueTable.GetDouble(15924) / count;
double radius =bounds.Height / ValueTable.GetDouble(15932);
// The inner radius scales the outer radius by the cosine of a multiple of step and then by depth,
// so depth sets how far the notches between outer points reach inward.
double innerBase =radius * Math.Cos(ValueTable.GetDouble(15940) * step);
double innerRadius =innerBase * depth;
Point center =new Point(bounds.X + ValueTable.GetDouble(15948) * bounds.Width, bounds.Y + ValueTable.GetDouble(15956) * bounds.Height);
PathGeometry geometry =new PathGeometry();
PathFigureCollection figures =new PathFigureCollection();
geometry.Figures =figures;
PathSegmentCollection segments =new PathSegmentCollection();
PathFigure figure =new PathFigure();
figures.Add(figure);
double startAngle =ValueTable.GetDouble(15964);
Point startPoint =new Point(center.X + radius * Math.Cos(startAngle), center.Y - radius * Math.Sin(startAngle));
figure.StartPoint =startPoint;
for (int i =ValueTable.Get(15972); i < count; i +=ValueTable.Get(16000))
{
double outerAngle =startAngle + (i + ValueTable.Get(15976)) * step;
// Each inner vertex sits a fraction of a step before its outer vertex.
double innerAngle =outerAngle - ValueTable.GetDouble(15980) * step;
Point innerPoint =new Point(center.X + innerRadius * Math.Cos(innerAngle), center.Y - innerRadius * Math.Sin(innerAngle));
Point outerPoint =new Point(center.X + radius * Math.Cos(outerAngle), center.Y - radius * Math.Sin(outerAngle));
segments.Add(new LineSegment(innerPoint, ValueTable.Get(15988) != 0));
// For one index (count minus a table value), the outer point is skipped; the segment added after
// the loop returns to startPoint instead.
if (i != count - ValueTable.Get(15992))
{
segments.Add(new LineSegment(outerPoint, ValueTable.Get(15996) != 0));
}
}
segments.Add(new LineSegment(startPoint, ValueTable.Get(16004) != 0));
figure.Segments =segments;
return geometry;
}
public CalloutShape Clone()
{
// Create(Kind) supplies a fresh shape of the same kind, and its existing entries are cleared so
// only this shape's entries remain.
CalloutShape copy =Create(Kind);
copy.IsFilled =IsFilled;
copy.OffsetX =OffsetX;
copy.IsDashed =IsDashed;
copy.OffsetY =OffsetY;
copy.Attributes.Clear();
foreach (KeyValuePair<string, RgbaColor> attribute in Attributes)
{
copy.Attributes.Add(attribute.Key, attribute.Value);
}
copy.Frames.Clear();
foreach (KeyValuePair<string, Reading> frame in Frames)
{
Reading reading =Frames[frame.Key];
// Each Reading is rebuilt from its fields rather than shared, but its last constructor argument is
// passed as null instead of copied.
copy.Frames.Add(frame.Key, new Reading(reading.FirstValue, reading.SecondValue, reading.ThirdValue, reading.IsEnabled, reading.Label, null));
}
return copy;
}
public Dictionary<object, object> ToDictionary(bool deep)
{
Dictionary<object, object> properties =new Dictionary<object, object>();
return WriteProperties(properties, deep);
}
public virtual Dictionary<object, object> WriteProperties(Dictionary<object, object> properties, bool deep)
{
// Dictionary.Add throws if the passed-in dictionary already holds any of these resolved keys.
properties.Add(ResourceStrings.Resolve(23790), (int)Kind);
Dictionary<object, object> attributes =new Dictionary<object, object>();
foreach (KeyValuePair<string, RgbaColor> attribute in Attributes)
{
attributes.Add(attribute.Key, Logger.SerializeColor(attribute.Value));
}
properties.Add(ResourceStrings.Resolve(23797), attributes);
Dictionary<object, object> frames =new Dictionary<object, object>();
foreach (KeyValuePair<string, Reading> frame in Frames)
{
frames.Add(frame.Key, Logger.SerializeReading(frame.Value));
}
properties.Add(ResourceStrings.Resolve(23806), frames);
return properties;
}
}
}
