/*
 * TextAnnotation is a diagram element that holds a block of text with its font, size, style,
 * weight, justification and color, and turns them into WPF FormattedText for measuring and
 * drawing. The constructor seeds every field from ResourceStrings and ValueTable.
 * CreateFormattedText then feeds GetExtent, which sizes the element, and Render, which draws
 * either the text or, while editing, the selection handles. ResolveTarget hit-tests those handles
 * around the same flipped bounds that Render uses. WriteState and ReadState use the same resolved
 * keys, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Resources;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Layout
{
    class TextAnnotation : DiagramElement
    {
        public const double Tolerance = 0.9999999;
        public string Text;
        public string FontFamilyName;
        public double FontSize;
        public bool IsItalic;
        /// <summary>
        /// Stored as an int and turned into a WPF FontWeight only through Logger.ToFontWeight when
        /// the typeface is built.
        /// </summary>
        public int Weight;
        /// <summary>
        /// Kept as a Stage value; the Alignment property maps it to a WPF TextAlignment.
        /// </summary>
        public Stage Justification;
        public RgbaColor TextColor;

        /// <summary>
        /// Gives every field a default value. Clone relies on this and then overwrites the fields,
        /// so a new field that is added here must also be added to CopyStateTo, WriteState and
        /// ReadState.
        /// </summary>
        public TextAnnotation()
        {
            this.Text = ResourceStrings.Resolve(29969);
            this.FontFamilyName = DefaultFontFamily;
            this.FontSize = ValueTable.GetDouble(25660);
            this.IsItalic = ValueTable.Get(25668) != 0;
            this.Weight = DefaultWeight;
            this.Justification = (Stage)ValueTable.Get(25672);
            // The four table values are passed to RgbaColor in constructor-argument order.
            this.TextColor = new RgbaColor(ValueTable.GetDouble(25676), ValueTable.GetDouble(25684), ValueTable.GetDouble(25692), ValueTable.GetDouble(25700));
        }

        /// <summary>
        /// Static initializers run before the first instance constructor, so the constructor can
        /// read these values. ReadState also falls back to them.
        /// </summary>
        public static string DefaultFontFamily = ResourceStrings.Resolve(30046);
        public static int DefaultWeight = ValueTable.Get(25708);
        public override bool IsCircular
        {
            get { return true; }
        }

        public override Alignment Kind
        {
            get { return (Alignment)ValueTable.Get(25488); }
        }

        public override string Describe()
        {
            return ResourceStrings.Resolve(29884);
        }

        /// <summary>
        /// Maps the IsItalic flag to a WPF style for the typeface built in CreateFormattedText.
        /// </summary>
        public System.Windows.FontStyle FontStyle
        {
            get
            {
                if (IsItalic == false)
                {
                    return System.Windows.FontStyles.Normal;
                }
                else
                {
                    return System.Windows.FontStyles.Italic;
                }
            }
        }

        public System.Windows.FontWeight FontWeight
        {
            get
            {
                return Logger.ToFontWeight(Weight);
            }
        }

        /// <summary>
        /// The fallback-language prefix is joined to the family name with no separator. If the
        /// catalog lists that joined name, the family is loaded from the resolved base Uri under
        /// that name; otherwise the plain name is resolved as a system family.
        /// </summary>
        public System.Windows.Media.FontFamily FontFamily
        {
            get
            {
                if (FontCatalog.FamilyNamesByLanguage.Contains(string.Concat(FontCatalog.FallbackLanguage, FontFamilyName)))
                    return new System.Windows.Media.FontFamily(new Uri(ResourceStrings.Resolve(32)), string.Concat(FontCatalog.FallbackLanguage, FontFamilyName));

                return new System.Windows.Media.FontFamily(FontFamilyName);
            }
        }
        /// <summary>
        /// Compares the integer value of Justification against four table values in turn, and the
        /// first match wins. Any other value falls through to the final entry, so an unexpected
        /// stored value still yields an alignment rather than throwing.
        /// </summary>
        public TextAlignment Alignment
        {
            get
            {
                if ((int)Justification == ValueTable.Get(25492))
                {
                    return (TextAlignment)ValueTable.Get(25496);
                }
                else if ((int)Justification == ValueTable.Get(25500))
                {
                    return (TextAlignment)ValueTable.Get(25504);
                }
                else if ((int)Justification == ValueTable.Get(25508))
                {
                    return (TextAlignment)ValueTable.Get(25512);
                }
                else if ((int)Justification == ValueTable.Get(25516))
                {
                    return (TextAlignment)ValueTable.Get(25520);
                }
                else
                {
                    return (TextAlignment)ValueTable.Get(25524);
                }
            }
        }
        

        /// <summary>
        /// The new instance first receives constructor defaults, which CopyStateTo then overwrites
        /// with the base and text fields.
        /// </summary>
        public override DiagramElement Clone()
        {
            TextAnnotation newShape = new TextAnnotation();
            this.CopyStateTo(newShape);
            return newShape;
        }

        /// <summary>
        /// The base copy runs before the cast. A target that is not a TextAnnotation therefore has
        /// its base state copied and then throws InvalidCastException.
        /// </summary>
        public override void CopyStateTo(DiagramElement target)
        {
            base.CopyStateTo(target);
            ((TextAnnotation)target).Text = this.Text;
            ((TextAnnotation)target).FontFamilyName = this.FontFamilyName;
            ((TextAnnotation)target).FontSize = this.FontSize;
            ((TextAnnotation)target).IsItalic = this.IsItalic;
            ((TextAnnotation)target).Weight = this.Weight;
            ((TextAnnotation)target).Justification = this.Justification;
            ((TextAnnotation)target).TextColor = this.TextColor;
        }

        /// <summary>
        /// Converts the text height from measurement units to on-screen units by the ratio
        /// actualWidth / ScaledLength. For example, a height of 20 with actualWidth 800 and
        /// ScaledLength 400 gives 20 * 2 = 40. A ScaledLength of zero gives an infinite or NaN
        /// result because this is double division.
        /// </summary>
        public override double GetExtent(double actualWidth, double actualHeight, Measurement measurement)
        {
            return CreateFormattedText(measurement).Height * (actualWidth / measurement.ScaledLength);
        }

        public FormattedText CreateFormattedText(Measurement measurement)
        {
            // Glyphs missing from the chosen family fall back to the DefaultFontFamily family. OpenType
            // stretch 5 is Normal.
            FormattedText formattedText = new FormattedText(Text, CultureInfo.CurrentCulture, (FlowDirection)ValueTable.Get(25528),
                new System.Windows.Media.Typeface(FontFamily, FontStyle, FontWeight, FontStretch.FromOpenTypeStretch(5), new System.Windows.Media.FontFamily(DefaultFontFamily)),
                FontSize, new SolidColorBrush(TextColor.MediaColor));
            // Limiting the width makes long text wrap, so Height grows with the number of wrapped
            // lines, and GetExtent depends on that.
            formattedText.MaxTextWidth = GetSpacedLength(measurement.ScaledLength, measurement.ScaledWidth, measurement);
            formattedText.TextAlignment = Alignment;
            return formattedText;
        }

        /// <summary>
        /// Maps the point into the element's local space through the inverse of its transform.
        /// Handles are tested only for one drag kind, in a fixed order: edge rectangles, then
        /// marker ellipses, then the corner ellipse. The first hit decides the grade.
        /// </summary>
        public override Grade ResolveTarget(Point2 point, double actualWidth, double actualHeight, Measurement measurement, DragKind dragKind)
        {
            Transform transform = BuildTransform(actualWidth, actualHeight);
            Point p = transform.Inverse.Transform(DiagramElement.ToScreenPoint(point, actualWidth, actualHeight));

            Rectangle2 area = GetBounds(actualWidth, actualHeight, measurement);
            // Screen y grows downward, so the rectangle is mirrored. For example, area X=10, Y=20,
            // W=100, H=50 becomes Rect(10, -70, 100, 50), with its top at -70 and its bottom at
            // -20.
            Rect bounds = new Rect(area.X, -(area.Y + area.Height), area.Width, area.Height);

            if ((int)dragKind == ValueTable.Get(25532))
            {
                List<Geometry> geometries = BuildEdgeRectangles(bounds);

                List<EllipseGeometry> ellipseGeometries;
                EllipseGeometry ellipseGeometry;
                int i;
                Geometry g;

                // Start and step come from the table. Only index 0 and one other table index
                // produce a grade; a hit on any other rectangle is ignored and the loop goes on.
                for (i = ValueTable.Get(25536); i < geometries.Count; i += ValueTable.Get(25552))
                {
                    g = geometries[i];
                    if (g.FillContains(p))
                    {
                        if (i == 0)
                            return (Grade)ValueTable.Get(25540);

                        if (i == ValueTable.Get(25544))
                            return (Grade)ValueTable.Get(25548);
                    }
                }
                // These are checked after the rectangles, so a point inside both a rectangle and
                // an ellipse gets the rectangle's grade.
                ellipseGeometries = BuildMarkerEllipses(bounds);
                for (i = ValueTable.Get(25556); i < ellipseGeometries.Count; i += ValueTable.Get(25588))
                {
                    if (ellipseGeometries[i].FillContains(p))
                    {
                        if (i == 0)
                            return (Grade)ValueTable.Get(25560);

                        if (i == ValueTable.Get(25564))
                            return (Grade)ValueTable.Get(25568);

                        if (i == ValueTable.Get(25572))
                            return (Grade)ValueTable.Get(25576);

                        if (i == ValueTable.Get(25580))
                            return (Grade)ValueTable.Get(25584);
                    }
                }
                ellipseGeometry = CreateCornerEllipse(bounds);
                if (ellipseGeometry.FillContains(p))
                    return (Grade)ValueTable.Get(25592);
            }

            // Reached when nothing was hit or the drag kind does not enable handle testing.
            return (Grade)ValueTable.Get(25596);
        }

        /// <summary>
        /// Adds exactly one DrawingVisual per visible call. Every Push inside the drawing context
        /// is matched by a Pop: the opacity and scale are popped inside the text branch, and the
        /// element transform is popped at the end.
        /// </summary>
        public override void Render(ContainerVisual visual, double actualWidth, double actualHeight, Measurement measurement, bool isSelected, bool isEditing, DragKind dragKind, double offsetX, double offsetY, BackgroundWorker worker, Document document)
        {
            // When IsVisible is false, nothing is added to the visual.
            if (!IsVisible)
            {
                return;
            }

            Transform transform = BuildTransform(actualWidth, actualHeight);
            Rectangle2 area = GetBounds(actualWidth, actualHeight, measurement);
            Rect bounds = new Rect(area.X, -(area.Y + area.Height), area.Width, area.Height);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.PushTransform(transform);
                if (!isEditing)
                {
                    // Uses the inverse of the ratio in GetExtent. Positions drawn under the scale
                    // transform are in the scaled space, so the bounds height and bottom are
                    // multiplied by the same factor below.
                    double factor = measurement.ScaledLength * ValueTable.GetDouble(25600) / actualWidth;
                    double scaleX = ValueTable.GetDouble(25608) / factor;
                    double scaleY = ValueTable.GetDouble(25616) / factor;
                    ScaleTransform scaleTransform = new ScaleTransform(scaleX, scaleY);
                    drawingContext.PushTransform(scaleTransform);
                    double scaledHeight = bounds.Height * factor;
                    double scaledBottom = bounds.Bottom * factor;
                    FormattedText formattedText = CreateFormattedText(measurement);
                    // Opacity is pushed last, so the first Pop removes it and the second removes
                    // the scale.
                    drawingContext.PushOpacity(Opacity);
                    drawingContext.DrawText(formattedText, new Point(ValueTable.GetDouble(25624) * scaledHeight, ValueTable.GetDouble(25632) * scaledBottom));
                    drawingContext.Pop();
                    drawingContext.Pop();
                }

                // Text is drawn only when not editing and handles only while editing, so a single
                // call never draws both.
                if ((isSelected ? 1 : 0) == ValueTable.Get(25640) && isEditing)
                {
                    if ((int)dragKind == ValueTable.Get(25644) || (int)dragKind == ValueTable.Get(25648))
                    {
                        DrawHighlight(drawingContext, bounds);
                    }

                    // Later draws sit on top: ellipses first, then the rectangle group, then the
                    // marker.
                    if ((int)dragKind == ValueTable.Get(25652))
                    {
                        DrawMarkerEllipses(drawingContext, bounds);
                        DrawRectangleGroup(drawingContext, bounds);
                        DrawMarker(drawingContext, bounds);
                    }
                }
                // Removes the element transform pushed at the start of the drawing block.
                drawingContext.Pop();
            }
            visual.Children.Add(drawingVisual);
        }

        /// <summary>
        /// Base state is written first. Dictionary.Add throws ArgumentException on a duplicate key,
        /// so these keys must not clash with those the base writes. relationalValue is passed only
        /// to the base.
        /// </summary>
        public override System.Collections.Generic.Dictionary<object, object> WriteState(System.Collections.Generic.Dictionary<object, object> shapes, bool relationalValue)
        {
            base.WriteState(shapes, relationalValue);
            shapes.Add(ResourceStrings.Resolve(29893), Text);
            shapes.Add(ResourceStrings.Resolve(29900), FontFamilyName);
            shapes.Add(ResourceStrings.Resolve(29909), FontSize);
            shapes.Add(ResourceStrings.Resolve(29918), (int)Justification);
            shapes.Add(ResourceStrings.Resolve(29927), Weight);
            shapes.Add(ResourceStrings.Resolve(29938), IsItalic);
            shapes.Add(ResourceStrings.Resolve(29953), Logger.ToItemMap(TextColor));
            return shapes;
        }

        public override void ReadState(Dictionary<object, object> shapes)
        {
            base.ReadState(shapes);
            Text = (string)shapes[ResourceStrings.Resolve(29893)];
            FontSize = Convert.ToDouble(shapes[ResourceStrings.Resolve(29909)]);
            Justification = (Stage)(int)(long)shapes[ResourceStrings.Resolve(29918)];
            TextColor = Logger.ConvertToItemMap(((JObject)shapes[ResourceStrings.Resolve(29953)]).ToObject<Dictionary<object, object>>());
            
            // When this key is present, the font family, weight and italic flag are reset to
            // defaults instead of being read. Otherwise they are read from the same keys
            // WriteState writes.
            if (shapes.ContainsKey(ResourceStrings.Resolve(29962)) == true)
            {
                FontFamilyName = DefaultFontFamily;
                Weight = DefaultWeight;
                IsItalic = ValueTable.Get(25656) != 0;
            }
            else
            {
                FontFamilyName = (string)shapes[ResourceStrings.Resolve(29900)];
                // Unboxing a boxed long straight to int would throw, so the value is cast to long
                // first.
                Weight = (int)(long)shapes[ResourceStrings.Resolve(29927)];
                IsItalic = (bool)shapes[ResourceStrings.Resolve(29938)];
            }
        }
    }
}
