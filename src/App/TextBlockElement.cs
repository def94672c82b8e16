/*
 * Defines a page text element that holds a string, font choice, size, alignment and colour, and
 * turns them into a WPF FormattedText whose wrap width comes from the element's width in viewport
 * pixels. ComputeHeight and Render both build that FormattedText, so a change to any field alters
 * both the measured height and the drawing. Render draws either the text or, for a selected
 * element on screen, its border and handles. HitTestHandle maps a pointer to those same handle
 * geometries. WriteState and ReadState move the fields through a dictionary under short keys, each
 * calling the base class first, as CopyStateTo does for clones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json.Linq;

namespace App
{
    /// <summary>
    /// A text type design item
    /// </summary>
    class TextBlockElement : DrawingObject
    {
        /// <summary>
        /// Default family for new elements and for elements read from older files, and the fallback
        /// family of the Typeface built in CreateFormattedText.
        /// </summary>
        public static string DefaultFontFamily = "Helvetica";
        /// <summary>
        /// Weight code converted by CodeFormatter.ToFontWeight, and also restored when an older
        /// file is read.
        /// </summary>
        public static int DefaultFontWeight = 5;
        public const double NearUnityLimit = 0.9999999;


        public string Text;
        public string FontFamilyName;
        public double FontSize;
        public bool IsItalic;
        public int FontWeightValue;
        public AlignmentMode TextAlignMode;
        public NormalizedColor Color;

        /// <summary>
        /// Creates a text element with default parameters.
        /// </summary>
        public TextBlockElement()
        {
            Text = "New Text long text ha ha\nwith newline";
            FontFamilyName = DefaultFontFamily;
            FontSize = 100d; // The unit is device independent pixels
            IsItalic = false;
            FontWeightValue = DefaultFontWeight;
            TextAlignMode = AlignmentMode.Center;
            Color = new NormalizedColor(0d, 0d, 0d, 1d);
        }

        public override bool IsScaledByWidth { get { return false; } }
        /// <summary>
        /// Screen is the kind number saved for text elements.
        /// </summary>
        public override BlendMode Kind { get { return BlendMode.Screen; } }
        public override string GetName()
        {
            return "Text";
        }

        public FontStyle TextFontStyle
        {
            get
            {
                return IsItalic ? FontStyles.Italic : FontStyles.Normal;
            }
        }

        public FontWeight TextFontWeight
        {
            get
            {
                return CodeFormatter.ToFontWeight(FontWeightValue);
            }
        }

        public FontFamily TextFontFamily
        {
            get
            {
                // Fonts registered in FontRegistry under the prefixed name load from the
                // application's pack resources, and any other name is resolved as an installed
                // system family.
                if (FontRegistry.FamilyNameMap.ContainsKey(FontRegistry.FontsPathPrefix+FontFamilyName))
                {
                    return new FontFamily(new System.Uri("pack://application:,,,/"), FontRegistry.FontsPathPrefix + FontFamilyName);
                }
                return new FontFamily(FontFamilyName);
            }
        }

        public TextAlignment TextAlign
        {
            get
            {
                // Values outside the four known modes, such as 0, fall through to Center.
                if (TextAlignMode == AlignmentMode.Left)
                {
                    return TextAlignment.Left;
                }
                if (TextAlignMode == AlignmentMode.Right)
                {
                    return TextAlignment.Right;
                }
                if (TextAlignMode == AlignmentMode.Center)
                {
                    return TextAlignment.Center;
                }
                if (TextAlignMode == AlignmentMode.Justify)
                {
                    return TextAlignment.Justify;
                }
                // Default is center
                return TextAlignment.Center;
            }
        }

        

        /// <summary>
        /// Clone the item
        /// </summary>
        public override DrawingObject Clone()
        {
            // The new instance starts with the constructor defaults, which CopyStateTo then
            // overwrites field by field.
            TextBlockElement ret = new TextBlockElement();
            CopyStateTo(ret);
            return ret;
        }
        public override void CopyStateTo(DrawingObject target)
        {
            // Base state is copied first, and the casts below throw InvalidCastException if target
            // is not a TextBlockElement.
            base.CopyStateTo(target);
            ((TextBlockElement)target).Text = this.Text;
            ((TextBlockElement)target).FontFamilyName = this.FontFamilyName;
            ((TextBlockElement)target).FontSize = this.FontSize;
            ((TextBlockElement)target).IsItalic = this.IsItalic;
            ((TextBlockElement)target).FontWeightValue = this.FontWeightValue;
            ((TextBlockElement)target).TextAlignMode = this.TextAlignMode;
            ((TextBlockElement)target).Color = this.Color;
        }

        public override double ComputeHeight(double pageWidth, double pageHeight, Viewport viewport)
        {
            // The layout wraps lines at the width set in CreateFormattedText, so longer text gives
            // a taller element.
            FormattedText t = CreateFormattedText(viewport);
            // Text height is measured in page pixels (Viewport.ReferenceWidth) and scaled to page
            // units. Example: height 50, page width 1000, 500 page pixels gives 100.
            return t.Height * (pageWidth / viewport.ReferenceWidth);
        }

        public FormattedText CreateFormattedText(Viewport viewport)
        {
            // The typeface falls back to DefaultFontFamily for characters the chosen family lacks,
            // and the invariant culture keeps the measurement independent of the user's locale.
            FormattedText t = new FormattedText(Text,
                System.Globalization.CultureInfo.InvariantCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(TextFontFamily, TextFontStyle, TextFontWeight, FontStretches.Normal, new FontFamily(TextBlockElement.DefaultFontFamily)),
                FontSize,
                new SolidColorBrush(Color.MediaColor));
            // The wrap width is ComputeWidth evaluated with the viewport's pixel size as the page
            // size, so text is laid out in pixels rather than page units.
            t.MaxTextWidth = ComputeWidth(viewport.PixelWidth, viewport.PixelHeight, viewport);
            t.TextAlignment = TextAlign;
            return t;
        }

        public override HitRegion HitTestHandle(Vector2D point, double pageWidth, double pageHeight, Viewport viewport, QualityLevel mode)
        {
            // The pointer is flipped to screen orientation and mapped through the inverse element
            // transform, so the handle tests run in the element's local frame.
            Transform t = CreateTransform(pageWidth, pageHeight);
            Point pt = t.Inverse.Transform(DrawingObject.FlipToScreen(point, pageWidth, pageHeight));

            Bounds bounds = this.GetBounds(pageWidth, pageHeight, viewport);
            // The rectangle is in the flipped frame, where the top becomes -(Y + Height). Example:
            // bounds Y 10 and Height 20 give top -30 and bottom -10.
            Rect targetRect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);

            // Resizing
            if (mode == QualityLevel.Low)
            {
                // Handles are tested only when one item is selected (Low). Side handles are
                // checked before corners, and corners before the rotate handle, so the first
                // geometry containing the point wins.
                List<Geometry> sideHandles = GetSideHandles(targetRect);
                for (int i = 0; i < sideHandles.Count; ++i)
                {
                    Geometry geom = sideHandles[i];
                    if (geom.FillContains(pt))
                    {
                        // Side handle index 0 maps to ResizeBottom and index 1 to
                        // ResizeBottomLeft, and a hit on any later side handle falls through to
                        // the corner tests.
                        if (i == (int)ToggleState.Off)
                        {
                            return HitRegion.ResizeBottom;
                        }
                        if (i == (int)ToggleState.On)
                        {
                            return HitRegion.ResizeBottomLeft;
                        }
                    }
                }

                List<EllipseGeometry> cornerHandles = GetCornerHandles(targetRect);
                for (int i = 0; i < cornerHandles.Count; ++i)
                {
                    EllipseGeometry geom = cornerHandles[i];
                    if (geom.FillContains(pt))
                    {
                        // Corner indexes 0 to 3 return ResizeTop, ResizeTopRight, ResizeRight and
                        // ResizeBottomRight, in that order.
                        if (i == 0)
                        {
                            return HitRegion.ResizeTop;
                        }
                        if (i == 1)
                        {
                            return HitRegion.ResizeTopRight;
                        }
                        if (i == 2)
                        {
                            return HitRegion.ResizeRight;
                        }
                        if (i == 3)
                        {
                            return HitRegion.ResizeBottomRight;
                        }
                    }
                }

                EllipseGeometry rotateHandle = CreateRotateHandleGeometry(targetRect);
                if (rotateHandle.FillContains(pt))
                {
                    // A hit on the rotate handle is reported as ResizeTopLeft.
                    return HitRegion.ResizeTopLeft;
                }
            }


            // Reached for every mode other than Low and for points outside every handle.
            return HitRegion.None;
        }



        /// <summary>
        /// Draw the element on the device context
        /// </summary>
        public override void Render(System.Windows.Media.ContainerVisual container, double pageWidth, double pageHeight, Viewport viewport, bool isExport, bool drawHandles, QualityLevel mode, double progressStart, double progressRange, BackgroundWorker worker, DesignProject project)
        {
            // An invisible element adds no visual to the container.
            if (!IsVisible)
            {
                return;
            }

            Transform t = CreateTransform(pageWidth, pageHeight);
            Bounds bounds = GetBounds(pageWidth, pageHeight, viewport);
            Rect targetRect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);

            DrawingVisual v = new DrawingVisual();
            using (DrawingContext ctx = v.RenderOpen())
            {
                // The element transform stays pushed for both the text and the handles and is
                // popped once at the end.
                ctx.PushTransform(t);
                // render the text
                if (!drawHandles)
                {
                    // Text is measured in page pixels (Viewport.ReferenceWidth), so the element
                    // transform is undone by the inverse scale. Example: 500 page pixels drawn 1000 wide give
                    // scaleFactor 0.5 and inverse 2.
                    double scaleFactor = viewport.ReferenceWidth / pageWidth;
                    double invX = 1.0 / scaleFactor;
                    double invY = 1.0 / scaleFactor;
                    ScaleTransform local = new ScaleTransform(invX, invY);
                    ctx.PushTransform(local);
                    // Layout size in pixels, used to offset the text by half its width and height
                    // so the text box is centred on the transform's origin.
                    double w = targetRect.Width * scaleFactor;
                    double h = targetRect.Height * scaleFactor;

                    FormattedText t2 = CreateFormattedText(viewport);
                    // Opacity applies to the text only, and the two pops that follow remove first
                    // the opacity and then the inverse scale.
                    ctx.PushOpacity(Opacity);
                    ctx.DrawText(t2, new Point(-0.5 * w, -0.5 * h));
                    ctx.Pop();
                    ctx.Pop();
                }

                // render the handles
                if (!isExport && drawHandles)
                {
                    // Text and handles come from separate calls: drawHandles false draws only the
                    // text, true draws only the overlay, and export never draws handles.
                    if (mode == QualityLevel.Low
                        || mode == QualityLevel.Medium)
                    {
                        // Medium (several items selected) shows only the border, while Low (one
                        // item selected) adds the corner, side and rotate handles.
                        DrawBorder(ctx, targetRect);
                    }

                    if (mode == QualityLevel.Low)
                    {
                        DrawCornerHandles(ctx, targetRect);
                        DrawSideHandles(ctx, targetRect);
                        DrawRotateHandle(ctx, targetRect);
                    }
                }
                ctx.Pop();
            }
            // Each call appends a new visual, so visuals from later calls draw on top of earlier
            // ones.
            container.Children.Add(v);
        }

        /// <summary>
        /// Dump the contents into a serializable dictionary
        /// </summary>
        public override Dictionary<object, object> WriteState(Dictionary<object, object> dict, bool isExport)
        {
            // Base fields go into the same dictionary first, and the keys below must match those
            // read in ReadState.
            base.WriteState(dict, isExport);
            dict["txc"] = Text;
            dict["txff"] = FontFamilyName;
            dict["txfz"] = FontSize;
            // Alignment and colour are stored as an integer and a nested dictionary so they
            // round-trip through JSON.
            dict["txfa"] = (int)TextAlignMode;
            dict["txfow"] = FontWeightValue;
            dict["txisita"] = IsItalic;
            dict["txco"] = CodeFormatter.ColorToDictionary(Color);
            return dict;
        }

        /// <summary>
        /// Read the contents from a dictionary
        /// </summary>
        public override void ReadState(Dictionary<object, object> dict)
        {
            // Integers are unboxed through long, the type Newtonsoft gives JSON integers, and the
            // colour arrives as a JObject. A missing key throws KeyNotFoundException.
            base.ReadState(dict);
            Text = (string)dict["txc"];
            FontSize = Convert.ToDouble(dict["txfz"]);
            TextAlignMode = (AlignmentMode)(int)(long)dict["txfa"];
            Color = CodeFormatter.ColorFromDictionary(((JObject)dict["txco"]).ToObject<Dictionary<object, object>>());
            // A "txf" key marks the older format, whose font fields are ignored and replaced by
            // defaults. Otherwise "txff", "txfow" and "txisita" are all required.
            if (dict.ContainsKey("txf"))
            {
                // For deserializing older files with a Font object
                FontFamilyName = TextBlockElement.DefaultFontFamily;
                FontWeightValue = TextBlockElement.DefaultFontWeight;
                IsItalic = false;
            }
            else
            {
                FontFamilyName = (string)dict["txff"];
                FontWeightValue = (int)(long)dict["txfow"];
                IsItalic = (bool)dict["txisita"];
            }
        }
    }
}
