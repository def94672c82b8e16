/*
 * Builds and paints parametric shapes into a WPF DrawingContext. Each ShapeStyle pairs a kind
 * value with colours, adjustable numbers and sizing flags. CreateForShape fills in the defaults
 * for a kind through the Set* helpers and Measurement entries. Draw, CreateGeometry and
 * AdjustBounds later branch on the same kind and read those entries back by string key, so a kind
 * needs its keys before any path that reads them runs. Bounds are flipped by ToRect before
 * geometry is built, and Clone, Serialize and Deserialize copy or persist the kind, colours and
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace App {
    /// <summary>
    /// Holds one shape's look. Colors holds the kind-specific colours, Parameters the adjustable
    /// numbers, and two tables hold English and localized labels under the same keys as the
    /// colours. Fields are public and mutable, and the accessors return Parameters values as
    /// stored, without clamping them to their Minimum and Maximum.
    /// </summary>
    class ShapeStyle {
        /// <summary>
        /// Picks the defaults in CreateForShape and the branch taken in AdjustBounds,
        /// CreateGeometry and Draw. Setting it directly adds none of the colours or parameters
        /// those branches read, so a changed Kind without matching entries lets those reads throw
        /// KeyNotFoundException.
        /// </summary>
        public CommandId Kind;
        /// <summary>
        /// Both flags are set per kind by CreateForShape and copied by Clone. IsInstantPhoto is
        /// true only for Command20001 to Command20009. IsScaledByWidth is true for Command0 to
        /// Command8, Command26 to Command31, Command38 to Command49, Command1001 to Command1018 and
        /// every instant-photo kind except Command20003.
        /// </summary>
        public bool IsInstantPhoto, IsScaledByWidth;
        /// <summary>
        /// AspectRatio starts at 1.0, and only Command29 to Command31 (2 / √3, about 1.1547) and
        /// Command20004 to Command20009 get another value. StrokeWidth starts at 1.0, becomes 1.5
        /// for Command9 to Command25 except Command21 (0.75), and ranges from 1.0 to 3.0 across the
        /// line kinds.
        /// </summary>
        public double AspectRatio, StrokeWidth;
        /// <summary>
        /// Colour table keyed by the fixed strings fill_color, stroke_color, line_color and
        /// instant_photo_fill_color. The Get*Color accessors index it directly, so asking for a key
        /// the kind never received throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, NormalizedColor> Colors;
        /// <summary>
        /// Adjustable numbers keyed by strings such as border_width or number_of_corners; each
        /// Measurement carries a value with its range, an integer flag and labels. Draw reads
        /// values by these exact key strings, so a key added in CreateForShape must be spelled the
        /// same wherever it is read.
        /// </summary>
        public Dictionary<string, Measurement> Parameters;
        /// <summary>
        /// English label for each colour key, filled alongside Colors by the Set*Color helpers.
        /// Clone takes these from CreateForShape rather than from the source style.
        /// </summary>
        public Dictionary<string, string> DisplayNames;
        /// <summary>
        /// Result of Localize for each colour key; because Localize returns its input, the entries
        /// equal those in DisplayNames.
        /// </summary>
        public Dictionary<string, string> LocalizedNames;

        /// <summary>
        /// Starts with Command0, ratio and stroke width 1.0, both flags false and four empty
        /// dictionaries, so the Set* helpers can add entries with the indexer. CreateForShape calls
        /// this and then overwrites the fields for the requested kind.
        /// </summary>
        public ShapeStyle() {
            Kind = CommandId.Command0;
            AspectRatio = 1.0; StrokeWidth = 1.0;
            Colors = new Dictionary<string, NormalizedColor>();
            Parameters = new Dictionary<string, Measurement>();
            DisplayNames = new Dictionary<string, string>();
            LocalizedNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// Static and writable, so one value is shared by every style. Draw uses it as the starting
        /// fraction for the dashed-line kinds and as the wave step for Command2009 (0.15 × rect
        /// height). Changing it changes every later drawing that reads it.
        /// </summary>
        public static double DefaultFraction = 0.15;

        /// <summary>
        /// Returns text unchanged and ignores comment, so every label passed through it keeps its
        /// English form. Callers still pass a comment describing the string, as for Corner Radius
        /// and Number of Corners.
        /// </summary>
        public static string Localize(string text, string comment) {
            return text;
        }

        /// <summary>
        /// Sets only the instant-photo colour, which Draw uses to paint the frame for Command20004
        /// to Command20009. The two middle components are 216 and 183 scaled from the 0–255 range
        /// by dividing by 255, about 0.847 and 0.718. Assigning through the indexer replaces any
        /// earlier entry, so calling this twice leaves one entry.
        /// </summary>
        public void SetInstantPhotoColors() {
            Colors["instant_photo_fill_color"] = new NormalizedColor(1.0, 216 / 255.0, 183 / 255.0, 1.0);

            DisplayNames["instant_photo_fill_color"] = "Fill Color";
            LocalizedNames["instant_photo_fill_color"] = Localize("Fill Color", null);
        }
        /// <summary>
        /// Each colour helper writes the same key into Colors, DisplayNames and LocalizedNames, so
        /// the three tables stay aligned per key. This one stores components (1, 0, 0, 1). The
        /// indexer replaces an existing entry rather than throwing on a duplicate.
        /// </summary>
        public void SetFillColor() {
            Colors["fill_color"] = new NormalizedColor(1.0, 0.0, 0.0, 1.0);

            DisplayNames["fill_color"] = "Fill Color";
            LocalizedNames["fill_color"] = Localize("Fill Color", null);
        }
        /// <summary>
        /// Stores components (0, 1, 0, 1) under stroke_color. DrawStroked, DrawFilledAndStroked and
        /// the Command21 corner lines read this key.
        /// </summary>
        public void SetStrokeColor() {
            Colors["stroke_color"] = new NormalizedColor(0.0, 1.0, 0.0, 1.0);

            DisplayNames["stroke_color"] = "Stroke Color";
            LocalizedNames["stroke_color"] = Localize("Stroke Color", null);
        }
        /// <summary>
        /// Stores components (0, 0, 0, 1) under line_color, the only colour the line kinds
        /// Command2001 to Command2009 read.
        /// </summary>
        public void SetLineColor() {
            Colors["line_color"] = new NormalizedColor(0.0, 0.0, 0.0, 1.0);

            DisplayNames["line_color"] = "Line Color";
            LocalizedNames["line_color"] = Localize("Line Color", null);
        }
        /// <summary>
        /// Adds border_width with minimum 0, maximum 0.3 and default 0.05, not integer; the
        /// argument order matches the one Clone uses when it rebuilds a Measurement. The value is a
        /// fraction of CodeFormatter.GetReferenceSize. The stroke helpers draw a pen twice that
        /// size, and AdjustBounds and CreateGeometry inset by it for Command20002 and Command20003.
        /// A value of 0 makes the stroke helpers draw no outline.
        /// </summary>
        public void SetBorderWidth() {
            Parameters["border_width"] = new Measurement(0, 0.3, 0.05, false, "Border Width",
                Localize("Border Width", null));
        }
        /// <summary>
        /// Adds rounded_radius, ranging from 0 to 0.45 with default 0.15. Draw multiplies it by the
        /// rect width for Command6 to Command8 and by the shorter side for Command12 to Command14.
        /// On a 200 × 100 rect the default therefore gives a corner radius of 30 in the first group
        /// and 15 in the second.
        /// </summary>
        public void SetCornerRadius() {
            Parameters["rounded_radius"] = new Measurement(0, 0.45, 0.15, false, "Corner Radius",
                Localize("Corner Radius", "radius of rounded corner in a triangle, rectangle, etc."));
        }
        /// <summary>
        /// Reads fill_color directly. For a kind set up without it, such as the stroke-only
        /// Command2, this throws KeyNotFoundException, so each Draw branch calls only the accessors
        /// whose keys that kind received.
        /// </summary>
        public NormalizedColor GetFillColor() {
            return Colors["fill_color"];
        }
        /// <summary>
        /// Reads the instant-photo colour, present only for Command20004 to Command20009.
        /// </summary>
        public NormalizedColor GetInstantPhotoFillColor() {
            return Colors["instant_photo_fill_color"];
        }
        /// <summary>
        /// Reads stroke_color. Every kind whose Draw branch strokes an outline receives it in
        /// CreateForShape, and so does Command21.
        /// </summary>
        public NormalizedColor GetStrokeColor() {
            return Colors["stroke_color"];
        }
        /// <summary>
        /// Reads line_color, which only Command2001 to Command2009 receive.
        /// </summary>
        public NormalizedColor GetLineColor() {
            return Colors["line_color"];
        }
        /// <summary>
        /// Throws KeyNotFoundException for kinds without border_width, such as the fill-only
        /// Command0. DrawStroked and DrawFilledAndStroked call it, so every kind drawn through them
        /// gets border_width in CreateForShape.
        /// </summary>
        public double GetBorderWidth() {
            return GetParameterValue("border_width");
        }
        /// <summary>
        /// Minimum and maximum of border_width: 0 and 0.3 as SetBorderWidth creates it, unless a
        /// loaded Measurement carries other limits.
        /// </summary>
        public double GetBorderWidthMin() {
            return GetParameterMin("border_width");
        }
        public double GetBorderWidthMax() {
            return GetParameterMax("border_width");
        }
        /// <summary>
        /// Keep these four accessors and Clone in agreement if Measurement changes.
        /// </summary>
        public double GetParameterValue(string key) {
            // Each of these reads one property from the Measurement stored under key, with no
            // fallback, so a key missing for the current kind throws KeyNotFoundException. The
            // value comes back as stored, not clamped to its range.
            return Parameters[key].Value;
        }
        public double GetParameterMin(string key) {
            return Parameters[key].Minimum;
        }
        public double GetParameterMax(string key) {
            return Parameters[key].Maximum;
        }
        /// <summary>
        /// True only for number_of_corners entries as CreateForShape creates them. Draw still
        /// truncates that value with an Int32 cast, so a stored 5.7 draws five corners.
        /// </summary>
        public bool IsParameterInteger(string key) {
            return Parameters[key].IsInteger;
        }

        /// <summary>
        /// Builds a style with the defaults for one kind: the constructor values first, then the
        /// flags, ratio, stroke width, colours and parameters the switch sets. A kind without a
        /// case keeps the constructor values and empty tables, and Draw then paints nothing for it.
        /// Clone starts from this method, and Draw and AdjustBounds read exactly the keys added
        /// here for the kind.
        /// </summary>
        public static ShapeStyle CreateForShape(CommandId kind) {
            ShapeStyle style = new ShapeStyle();
            style.Kind = kind;

            // Most cases come in groups of three that share one geometry in Draw. The first adds
            // only fill_color, the second fill_color, stroke_color and border_width, the third
            // stroke_color and border_width. That split matches whether Draw calls DrawFilled,
            // DrawFilledAndStroked or DrawStroked, each of which needs those keys.
            switch (style.Kind) {
                // Draw paints Command0 to Command2 as ellipses filling the whole rect.
                case CommandId.Command0:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    break;
                case CommandId.Command1:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command2:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                // Draw paints Command3 to Command5 as plain rectangles.
                case CommandId.Command3:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    break;
                case CommandId.Command4:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command5:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                // Command6 to Command8 add rounded_radius for rounded rectangles whose radius
                // follows the rect width.
                case CommandId.Command6:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetCornerRadius();

                    break;
                case CommandId.Command7:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();
                    style.SetCornerRadius();

                    break;
                case CommandId.Command8:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();
                    style.SetCornerRadius();

                    break;
                // From here through Command25, IsScaledByWidth is false and AspectRatio is left at
                // the constructor's 1.0.
                case CommandId.Command9:
                    // Command9 to Command11 draw the same plain rectangles as Command3 to
                    // Command5. StrokeWidth is 1.5 for every case up to Command25 except
                    // Command21.
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();

                    break;
                case CommandId.Command10:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command11:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                // Command12 to Command14 reuse rounded_radius, but Draw scales it by the shorter
                // side.
                case CommandId.Command12:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetCornerRadius();

                    break;
                case CommandId.Command13:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();
                    style.SetCornerRadius();

                    break;
                case CommandId.Command14:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetStrokeColor();
                    style.SetBorderWidth();
                    style.SetCornerRadius();

                    break;
                case CommandId.Command15:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    // Command15 to Command17 draw rectangles with bevelled corners. The corner
                    // size is this fraction of the shorter side, default 0.1 and at most 0.45, so
                    // two cuts on one side span at most 0.9 of it. Draw reads the key with this
                    // same spelling.
                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.1, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command16:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.1, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command17:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.1, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command18:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    // Command18 to Command20 use the same key for arc-cut corners, with a larger
                    // default of 0.15.
                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.15, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command19:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.15, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command20:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.15, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command21:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    // Command21 gets stroke_color but no border_width, so its Draw branch builds
                    // its own pen instead of calling DrawStroked. Its StrokeWidth is 0.75.
                    style.StrokeWidth = 0.75;

                    style.SetStrokeColor();

                    // Both values default to 0.25 of their bases: the corner length is 0.25 of the
                    // shorter side and the line width is 0.25 of that length.
                    style.Parameters["rectangle_corner_only_border_width"] = new Measurement(0, 0.45, 0.25, false, "Line Width",
                        Localize("Line Width", null));

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.25, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command22:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();

                    // Command22 fills solid corner brackets. It gets fill_color only, with a
                    // bracket thickness of 0.35 of the corner length and a corner length of 0.25
                    // of the shorter side.
                    style.Parameters["rectangle_corner_only_border_width"] = new Measurement(0, 0.45, 0.35, false, "Line Width",
                        Localize("Line Width", null));

                    style.Parameters["rectange_cut_corner_fraction"] = new Measurement(0, 0.45, 0.25, false, "Corner Size",
                        Localize("Corner Size", null));

                    break;
                case CommandId.Command23:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    // Command23 to Command25 are ellipses again, like Command0 to Command2 but not
                    // scaled by width and with StrokeWidth 1.5.
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();

                    break;
                case CommandId.Command24:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command25:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command26:
                    // Command26 to Command28 draw the Bézier outline built in Draw, either filled,
                    // filled and stroked, or stroked.
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    break;
                case CommandId.Command27:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command28:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command29:
                    style.IsScaledByWidth = true;
                    // 2 / √3 is about 1.1547. Command29 to Command31 draw a triangle with its apex
                    // at the top centre.
                    style.AspectRatio = 2.0 / Math.Sqrt(3);
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    break;
                case CommandId.Command30:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 2.0 / Math.Sqrt(3);
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command31:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 2.0 / Math.Sqrt(3);
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command32:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    // Command32 to Command37 are right triangles with StrokeWidth 1.0. The right
                    // angle sits where the Rect's left and bottom edges meet for 32 to 34, and
                    // where its right and bottom edges meet for 35 to 37.
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();

                    break;
                case CommandId.Command33:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command34:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command35:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();

                    break;
                case CommandId.Command36:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command37:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command38:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    // Regular-polygon corner count, integer, 3 to 18, default 5. Command38 to
                    // Command40 are drawn with a vertex at the top.
                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 5, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command39:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 5, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command40:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 5, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command41:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    // Command41 to Command46 all default to six corners. Command41 to Command43
                    // draw with a vertex at the top, and Command44 to Command46 with an edge
                    // across the top.
                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command42:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command43:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command44:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command45:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command46:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 6, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command47:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    // Command47 to Command49 default to eight corners and draw with an edge across
                    // the top.
                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 8, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command48:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 8, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command49:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 18, 8, true, "Number of Corners",
                        Localize("Number of Corners", "number of corners in a polygon"));

                    break;
                case CommandId.Command2001:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 2.5;

                    // The line kinds Command2001 to Command2009 get only line_color. Their
                    // StrokeWidth varies per kind, while Draw sizes their pens from the rect
                    // height.
                    style.SetLineColor();
                    break;
                case CommandId.Command2002:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 3.0;

                    style.SetLineColor();
                    break;
                case CommandId.Command2003:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetLineColor();
                    break;
                case CommandId.Command2004:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetLineColor();
                    break;
                case CommandId.Command2005:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 3.0;

                    style.SetLineColor();
                    break;
                case CommandId.Command2006:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetLineColor();
                    // Circle spacing as a multiple of the circle diameter, from 0.1 to 8 with
                    // default 2.0. At the default, the gap between circles equals one diameter.
                    style.Parameters["line_shape_seperation_fraction"] = new Measurement(0.1, 8, 2.0, false, "Space between Circles",
                        Localize("Space between Circles", null));

                    break;
                case CommandId.Command2007:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 3.0;

                    style.SetLineColor();
                    break;
                case CommandId.Command2008:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 2.0;

                    style.SetLineColor();

                    // Zigzag pen width as a fraction of the zigzag step, from 0.01 to 0.5 with
                    // default 0.2.
                    style.Parameters["line_stroke_width"] = new Measurement(0.01, 0.5, 0.2, false, "Line Width",
                        Localize("Line Width", null));

                    break;
                case CommandId.Command2009:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.5;

                    style.SetLineColor();

                    // Command2009 reuses line_stroke_width for its wave, scaled by a step taken
                    // from DefaultFraction.
                    style.Parameters["line_stroke_width"] = new Measurement(0.01, 0.5, 0.2, false, "Line Width",
                        Localize("Line Width", null));

                    break;
                case CommandId.Command3001:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();

                    // Grid circle radius and centre spacing: 4 to 1000 with default 300, and 4 to
                    // 2000 with default 1000. Draw multiplies both by scale / reference, so they
                    // are not fractions of the rect.
                    style.Parameters["grid_pattern_circle_radius"] = new Measurement(4, 1000, 300, false, "Radius",
                        Localize("Radius", null));

                    style.Parameters["grid_pattern_seperation"] = new Measurement(4, 2000, 1000, false, "Space between Circles",
                        Localize("Space between Circles", null));

                    break;
                case CommandId.Command3002:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = false;
                    style.StrokeWidth = 1.0;

                    style.SetFillColor();

                    // Command3002 stores the same keys and ranges under other labels, and Draw
                    // uses the radius as the diamond's half-diagonal.
                    style.Parameters["grid_pattern_circle_radius"] = new Measurement(4, 1000, 300, false, "Shape Size",
                        Localize("Shape Size", null));

                    style.Parameters["grid_pattern_seperation"] = new Measurement(4, 2000, 1000, false, "Shape Density",
                        Localize("Shape Density", null));

                    break;
                case CommandId.Command1001:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    // Star point count, integer 3 to 40, and star_inset_fraction, which scales the
                    // radius of the inner vertices. Defaults across the star groups are 5 points
                    // at 0.5, 6 at 0.55, 8 at 0.65, 12 at 0.75, 24 at 0.75 and 36 at 0.95.
                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 5, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.5, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1002:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 5, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.5, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1003:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 5, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.5, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1004:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 6, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.55, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1005:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 6, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.55, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1006:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 6, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.55, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1007:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 8, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.65, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1008:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 8, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.65, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1009:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 8, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.65, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1010:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 12, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1011:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 12, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1012:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 12, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1013:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 24, true, "Number of Points",
                        Localize("Number of Points", null));
                    // For the 24-point stars the inset range tops out at 0.9 instead of 0.99.
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.9, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1014:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 24, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.9, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1015:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 24, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.9, 0.75, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1016:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 36, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.95, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1017:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetFillColor();
                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 36, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.95, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                case CommandId.Command1018:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = false;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    style.Parameters["number_of_corners"] = new Measurement(3, 40, 36, true, "Number of Points",
                        Localize("Number of Points", null));
                    style.Parameters["star_inset_fraction"] = new Measurement(0.1, 0.99, 0.95, false, "Sharpness",
                        Localize("Sharpness", null));

                    break;
                // Command20001 gets no colours or parameters. AdjustBounds returns its bounds
                // unchanged and Draw returns without painting.
                case CommandId.Command20001:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = true;

                    break;
                // Command20002 and Command20003 draw only an outline and add border_width, which
                // AdjustBounds and CreateGeometry also use as an inset.
                case CommandId.Command20002:
                    style.IsScaledByWidth = true;
                    style.AspectRatio = 1.0;
                    style.IsInstantPhoto = true;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                case CommandId.Command20003:
                    style.IsScaledByWidth = false;
                    style.IsInstantPhoto = true;
                    style.StrokeWidth = 1.5;

                    style.SetStrokeColor();
                    style.SetBorderWidth();

                    break;
                // Command20004 to Command20009 each pair a fixed aspect ratio with one
                // GetPhotoFrame* helper, chosen the same way in AdjustBounds, CreateGeometry and
                // Draw. They receive only the instant-photo colour.
                case CommandId.Command20004:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 0.8372093023255814;

                    style.SetInstantPhotoColors();

                    break;
                case CommandId.Command20005:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 1.1944444444444444;

                    style.SetInstantPhotoColors();

                    break;
                case CommandId.Command20006:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 0.627906976744186;

                    style.SetInstantPhotoColors();

                    break;
                case CommandId.Command20007:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 1.5925925925925926;

                    style.SetInstantPhotoColors();

                    break;
                case CommandId.Command20008:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 0.7962962962962963;

                    style.SetInstantPhotoColors();

                    break;
                case CommandId.Command20009:
                    style.IsScaledByWidth = true;
                    style.IsInstantPhoto = true;
                    style.AspectRatio = 1.255813953488372;

                    style.SetInstantPhotoColors();

                    break;
            }

            return style;
        }

        /// <summary>
        /// Returns the region a frame kind leaves open. Command20001 gets its bounds unchanged,
        /// Command20002 and Command20003 get them inset by the border width, and Command20004 to
        /// Command20009 get the fixed window from a GetPhotoFrame* helper. Every other kind gets
        /// its bounds back as they were. The result is in Bounds space, before the flip that ToRect
        /// applies.
        /// </summary>
        public Bounds AdjustBounds(Bounds bounds, double scale,
            double reference) {

            if (Kind == CommandId.Command20001) {
                return bounds;
            }
            if (Kind == CommandId.Command20002) {
                // Same inset as the next branch, written inline: border_width times the reference
                // size of the bounds, applied in both directions. With border_width 0.05 and a
                // reference size of 200, the inset is 10.
                return CodeFormatter.Inset(bounds, GetBorderWidth() *
                    CodeFormatter.GetReferenceSize(bounds), GetBorderWidth() *
                    CodeFormatter.GetReferenceSize(bounds));
            }
            if (Kind == CommandId.Command20003) {
                double inset = GetBorderWidth() *
                    CodeFormatter.GetReferenceSize(bounds);
                return CodeFormatter.Inset(bounds, inset, inset);
            }
            // Draw and CreateGeometry use the same GetPhotoFrame* helper per kind, so the region
            // returned here matches the hole Draw cuts from the frame.
            if (Kind == CommandId.Command20004) {
                return GetPhotoFrameUpper(bounds);
            }
            if (Kind == CommandId.Command20005) {
                return GetPhotoFrameLeft(bounds);
            }
            if (Kind == CommandId.Command20006) {
                return GetPhotoFrameRight(bounds);
            }
            if (Kind == CommandId.Command20007) {
                return GetPhotoFrameLower(bounds);
            }
            if (Kind == CommandId.Command20008) {
                return GetPhotoFrameTab(bounds);
            }
            if (Kind == CommandId.Command20009) {
                return GetPhotoFrameFlap(bounds);
            }

            return bounds;
        }

        /// <summary>
        /// Builds the WPF geometry for the open region of the frame kinds, working in the flipped
        /// Rect space. Command20001 gets an ellipse over the whole rect, Command20002 an ellipse
        /// over the inset rect and Command20003 a rectangle over the inset rect. Command20004 to
        /// Command20009 get a rectangle over the photo window converted with ToRect. Every other
        /// kind gets a plain rectangle covering the rect, not the shape Draw paints.
        /// </summary>
        public System.Windows.Media.Geometry CreateGeometry(Bounds bounds, double scale,
            double reference) {
            Rect rect = ToRect(bounds);
            if (Kind == CommandId.Command20001) {
                return new System.Windows.Media.EllipseGeometry(rect);
            }
            if (Kind == CommandId.Command20002) {
                // The inset here is computed from the Rect after the flip, while AdjustBounds
                // computes it from the Bounds. Both multiply border_width by the reference size.
                double inset = GetBorderWidth() * CodeFormatter.GetReferenceSize(rect);
                return new System.Windows.Media.EllipseGeometry(CodeFormatter.Inset(rect, inset, inset));
            }
            if (Kind == CommandId.Command20003) {
                double inset = GetBorderWidth() * CodeFormatter.GetReferenceSize(rect);
                Rect inner = CodeFormatter.Inset(rect, inset, inset);
                return new System.Windows.Media.RectangleGeometry(inner);
            }
            if (Kind == CommandId.Command20004) {
                // GetPhotoFrame* works on Bounds, so the window is computed first and then
                // converted with ToRect, rather than computed from the already flipped rect.
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameUpper(bounds)));
            }
            if (Kind == CommandId.Command20005) {
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameLeft(bounds)));
            }
            if (Kind == CommandId.Command20006) {
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameRight(bounds)));
            }
            if (Kind == CommandId.Command20007) {
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameLower(bounds)));
            }
            if (Kind == CommandId.Command20008) {
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameTab(bounds)));
            }
            if (Kind == CommandId.Command20009) {
                return new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameFlap(bounds)));
            }
            return new System.Windows.Media.RectangleGeometry(rect);
        }

        /// <summary>
        /// Each photo-window helper scales fixed fractions of the bounds width and height into an
        /// inner rectangle offset from bounds.X and bounds.Y. Here the horizontal margins are
        /// equal, about 0.0694 of the width on each side. Vertically the margin is about 0.1977 at
        /// the Y side and 0.0814 at the far side. For bounds (0, 0, 100, 100) the window is at
        /// (6.94, 19.77) with size 86.11 × 72.09, and after ToRect the larger margin sits at the
        /// Rect's bottom edge.
        /// </summary>
        public static Bounds GetPhotoFrameUpper(Bounds bounds) {
            return new Bounds(bounds.X + 0.06944444444444445 * bounds.Width,
                bounds.Y + 0.19767441860465115 * bounds.Height,
                0.8611111111111112 * bounds.Width,
                0.7209302325581395 * bounds.Height);
        }
        /// <summary>
        /// Horizontal margins are about 0.0814 at the X side and 0.1977 at the far side; the
        /// vertical margins are equal at about 0.0694. For bounds (0, 0, 100, 100) the window is at
        /// (8.14, 6.94) with size 72.09 × 86.11.
        /// </summary>
        public static Bounds GetPhotoFrameLeft(Bounds bounds) {
            return new Bounds(bounds.X + 0.08139534883720931 * bounds.Width,
                bounds.Y + 0.06944444444444445 * bounds.Height,
                0.7209302325581395 * bounds.Width,
                0.8611111111111112 * bounds.Height);
        }
        /// <summary>
        /// Horizontal margins are equal at about 0.0741; the vertical margins are about 0.2093 at
        /// the Y side and 0.0698 at the far side. For bounds (0, 0, 100, 100) the window is at
        /// (7.41, 20.93) with size 85.19 × 72.09.
        /// </summary>
        public static Bounds GetPhotoFrameRight(Bounds bounds) {
            return new Bounds(bounds.X + 0.07407407407407407 * bounds.Width,
                bounds.Y + 0.20930232558139536 * bounds.Height,
                0.8518518518518519 * bounds.Width,
                0.7209302325581395 * bounds.Height);
        }
        /// <summary>
        /// Horizontal margins are about 0.0698 at the X side and 0.2093 at the far side; the
        /// vertical margins are equal at about 0.0741. For bounds (0, 0, 100, 100) the window is at
        /// (6.98, 7.41) with size 72.09 × 85.19.
        /// </summary>
        public static Bounds GetPhotoFrameLower(Bounds bounds) {
            return new Bounds(bounds.X + 0.06976744186046512 * bounds.Width,
                bounds.Y + 0.07407407407407407 * bounds.Height,
                0.7209302325581395 * bounds.Width,
                0.8518518518518519 * bounds.Height);
        }
        /// <summary>
        /// Horizontal margins are about 0.0698 and 0.2093, as in GetPhotoFrameLower; the vertical
        /// margins are equal at about 0.0417. For bounds (0, 0, 100, 100) the window is at (6.98,
        /// 4.17) with size 72.09 × 91.67.
        /// </summary>
        public static Bounds GetPhotoFrameTab(Bounds bounds) {
            return new Bounds(bounds.X + 0.06976744186046512 * bounds.Width,
                bounds.Y + 0.041666666666666664 * bounds.Height,
                0.7209302325581395 * bounds.Width,
                0.9166666666666666 * bounds.Height);
        }
        /// <summary>
        /// Horizontal margins are equal at about 0.0417; the vertical margins are about 0.2093 at
        /// the Y side and 0.0698 at the far side. For bounds (0, 0, 100, 100) the window is at
        /// (4.17, 20.93) with size 91.67 × 72.09.
        /// </summary>
        public static Bounds GetPhotoFrameFlap(Bounds bounds) {
            return new Bounds(bounds.X + 0.041666666666666664 * bounds.Width,
                bounds.Y + 0.20930232558139536 * bounds.Height,
                0.9166666666666666 * bounds.Width,
                0.7209302325581395 * bounds.Height);
        }

        /// <summary>
        /// Paints the shape for Kind into the context. The bounds are flipped once by ToRect, and
        /// each branch builds its geometry in that Rect space, paints it through DrawFilled,
        /// DrawFilledAndStroked, DrawStroked or directly, and returns. Every branch that pushes a
        /// clip pops it before returning, so the clip stack is left as it was found. Only the
        /// grid-pattern branch reads scale and reference, and a kind matching no branch draws
        /// nothing.
        /// </summary>
        public void Draw(System.Windows.Media.DrawingContext context,
            Bounds bounds, double scale, double reference) {
            Rect rect = ToRect(bounds);

            // The three ellipse kinds differ only in which helper paints them. The same fill-only,
            // fill-and-stroke and stroke-only split repeats for most shape groups below.
            if (Kind == CommandId.Command0) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawFilled(context, geometry);
                return;
            }
            if (Kind == CommandId.Command1) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawFilledAndStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command2) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawStroked(context, geometry, rect);
                return;
            }
            // One geometry serves the three rectangle kinds. The inner tests pick the helper, and
            // the remaining kind falls through to DrawStroked.
            if (Kind == CommandId.Command3 || Kind == CommandId.Command4 || Kind == CommandId.Command5) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect);

                if (Kind == CommandId.Command3) {
                    DrawFilled(context, geometry);
                    return;
                }
                if (Kind == CommandId.Command4) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }
                DrawStroked(context, geometry, rect);
                return;
            }
            // A single figure of six cubic Bézier segments whose points are fixed fractions of the
            // rect, so the outline scales with it. Some control points lie outside 0 to 1 of the
            // width, for example −0.253 and 1.277, while every segment end point lies inside the
            // rect.
            if (Kind == CommandId.Command26 || Kind == CommandId.Command27 || Kind == CommandId.Command28) {
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                figure.StartPoint = new Point(rect.X + 0.28294733 * rect.Width, rect.Y + 0.0041301313 * rect.Height);
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 0.0044373978 * rect.Width, rect.Y + -0.0014997342 * rect.Height),
                    new Point(rect.X - 0.25328304 * rect.Width, rect.Y + 0.48820035 * rect.Height),
                    new Point(rect.X + 0.49758942 * rect.Width, rect.Y + 0.99591822 * rect.Height), true));
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 0.49841263 * rect.Width, rect.Y + 0.9942525 * rect.Height),
                    new Point(rect.X + 0.50157873 * rect.Width, rect.Y + 0.9942525 * rect.Height),
                    new Point(rect.X + 0.50240179 * rect.Width, rect.Y + 0.99591822 * rect.Height), true));
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 1.2774881 * rect.Width, rect.Y + 0.47182015 * rect.Height),
                    new Point(rect.X + 0.97790504 * rect.Width, rect.Y + -0.033004394 * rect.Height),
                    new Point(rect.X + 0.69008648 * rect.Width, rect.Y + 0.0062944035 * rect.Height), true));
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 0.57788619 * rect.Width, rect.Y + 0.021614114 * rect.Height),
                    new Point(rect.X + 0.52493992 * rect.Width, rect.Y + 0.091626374 * rect.Height),
                    new Point(rect.X + 0.49999662 * rect.Width, rect.Y + 0.15184354 * rect.Height), true));
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 0.47505332 * rect.Width, rect.Y + 0.091626374 * rect.Height),
                    new Point(rect.X + 0.42210503 * rect.Width, rect.Y + 0.021612971 * rect.Height),
                    new Point(rect.X + 0.30990676 * rect.Width, rect.Y + 0.0062944035 * rect.Height), true));
                // The final end point, (0.28295746, 0.0041300169) of the rect, lies within about
                // 0.00001 of the start point, so the outline meets itself.
                segments.Add(new System.Windows.Media.BezierSegment(
                    new Point(rect.X + 0.30091258 * rect.Width, rect.Y + 0.005065843 * rect.Height),
                    new Point(rect.X + 0.2919413 * rect.Width, rect.Y + 0.0043119412 * rect.Height),
                    new Point(rect.X + 0.28295746 * rect.Width, rect.Y + 0.0041300169 * rect.Height), true));

                figure.Segments = segments;

                if (Kind == CommandId.Command26) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command27) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            if (Kind == CommandId.Command6) {
                // The radius follows the width alone, whatever the height: with rounded_radius
                // 0.15 and a width of 80 it is 12 on both axes.
                double radius = this.GetParameterValue("rounded_radius") * rect.Width;
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawFilled(context, geometry);
                return;
            }
            if (Kind == CommandId.Command7) {
                double radius = this.GetParameterValue("rounded_radius") * rect.Width;
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawFilledAndStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command8) {
                double radius = this.GetParameterValue("rounded_radius") * rect.Width;
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawStroked(context, geometry, rect);
                return;
            }
            // Command9 to Command11 draw the same plain rectangles as Command3 to Command5. These
            // kinds differ only in the flags and stroke width CreateForShape gives them.
            if (Kind == CommandId.Command9) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect);
                DrawFilled(context, geometry);
                return;
            }
            if (Kind == CommandId.Command10) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect);
                DrawFilledAndStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command11) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect);
                DrawStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command12) {
                // The radius scales with the shorter side: for a 200 × 100 rect at the default
                // 0.15 it is 15, against 30 in the width-based branches above.
                double radius = this.GetParameterValue("rounded_radius") *
                    (rect.Width < rect.Height ? rect.Width : rect.Height);
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawFilled(context, geometry);
                return;
            }
            if (Kind == CommandId.Command13) {
                double radius = this.GetParameterValue("rounded_radius") *
                    (rect.Width < rect.Height ? rect.Width : rect.Height);
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawFilledAndStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command14) {
                double radius = this.GetParameterValue("rounded_radius") *
                    (rect.Width < rect.Height ? rect.Width : rect.Height);
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect, radius, radius);
                DrawStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command15 || Kind == CommandId.Command16 || Kind == CommandId.Command17) {
                // The corner cut length is the shorter side times the fraction: for a 100 × 60
                // rect at 0.1 it is 6.
                double fraction = this.GetParameterValue("rectange_cut_corner_fraction");
                double corner = (rect.Width < rect.Height ? rect.Width : rect.Height) * fraction;

                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                // Walks the eight points where the cuts meet the sides, starting just after the
                // Rect's top-left cut and returning to the start, which gives a straight 45-degree
                // bevel at each corner.
                figure.StartPoint = new Point(rect.X + corner, rect.Y);
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height - corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height - corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y), true));
                figure.Segments = segments;

                if (Kind == CommandId.Command15) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command16) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            if (Kind == CommandId.Command18 || Kind == CommandId.Command19 || Kind == CommandId.Command20) {
                double fraction = this.GetParameterValue("rectange_cut_corner_fraction");
                double corner = (rect.Width < rect.Height ? rect.Width : rect.Height) * fraction;

                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                // Each ArcSegment joins the two points a corner length away from one rect corner,
                // with a radius equal to that length. Taking the short counterclockwise sweep puts
                // the arc's centre on the rect corner itself, so each corner is scooped inward
                // instead of rounded out.
                figure.StartPoint = new Point(rect.X, rect.Y + corner);
                segments.Add(new System.Windows.Media.ArcSegment(new Point(rect.X + corner, rect.Y), new Size(corner, corner), 90.0, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y), true));
                segments.Add(new System.Windows.Media.ArcSegment(new Point(rect.X + rect.Width, rect.Y + corner), new Size(corner, corner), 90.0, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height - corner), true));
                segments.Add(new System.Windows.Media.ArcSegment(new Point(rect.X + rect.Width - corner, rect.Y + rect.Height), new Size(corner, corner), 90.0, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.ArcSegment(new Point(rect.X, rect.Y + rect.Height - corner), new Size(corner, corner), 90.0, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + corner), true));
                figure.Segments = segments;

                if (Kind == CommandId.Command18) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command19) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            if (Kind == CommandId.Command21) {
                double fraction = this.GetParameterValue("rectange_cut_corner_fraction");
                double corner = (rect.Width < rect.Height ? rect.Width : rect.Height) * fraction;
                // The clip to the rect cuts away the half of each line that lies outside the
                // edges.
                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                // The pen width is twice the wanted band because the clip removes the outer half.
                // With a corner of 20 and the default 0.25 the pen is 10 wide and 5 remains
                // visible.
                double lineWidth = 2 * corner * this.GetParameterValue("rectangle_corner_only_border_width");

                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                // Four open figures follow. Each is an L of two lines along the rect edges meeting
                // at one rect corner, with each arm one corner length long, and only the stroke
                // draws them.
                figure.StartPoint = new Point(rect.X, rect.Y + corner);
                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y), true));
                figure.Segments = segments;

                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X + rect.Width - corner, rect.Y);
                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + corner), true));
                figure.Segments = segments;

                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X + rect.Width, rect.Y + rect.Height - corner);
                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y + rect.Height), true));
                figure.Segments = segments;

                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X + corner, rect.Y + rect.Height);
                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height - corner), true));
                figure.Segments = segments;

                // The line width is 0 when either parameter is 0, and then nothing is drawn.
                if (lineWidth > 0.0) {
                    context.DrawGeometry(null, new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(this.GetStrokeColor().MediaColor), lineWidth), path);
                }
                // Pops the clip pushed above, whether or not the lines were drawn.
                context.Pop();
                return;
            }
            if (Kind == CommandId.Command22) {
                double fraction = this.GetParameterValue("rectange_cut_corner_fraction");
                double corner = (rect.Width < rect.Height ? rect.Width : rect.Height) * fraction;
                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                // The bracket thickness is a fraction of the corner length: with a corner of 20
                // and the default 0.35 it is 7.
                double thickness = corner * this.GetParameterValue("rectangle_corner_only_border_width");
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                // Each figure outlines one solid L. It runs out along a side for the corner
                // length, cuts back in at 45 degrees to the thickness offset, follows the inner
                // edges, returns at 45 degrees to the other side and closes at the rect corner.
                figure.StartPoint = new Point(rect.X, rect.Y);

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner - thickness, rect.Y + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + thickness, rect.Y + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + thickness, rect.Y + corner - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y), true));
                figure.Segments = segments;

                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X + rect.Width, rect.Y);

                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - thickness, rect.Y + corner - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - thickness, rect.Y + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner + thickness, rect.Y + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y), true));

                figure.Segments = segments;

                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X + rect.Width, rect.Y + rect.Height);

                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - corner + thickness, rect.Y + rect.Height - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - thickness, rect.Y + rect.Height - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width - thickness, rect.Y + rect.Height - corner + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height - corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true));

                figure.Segments = segments;
                figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X, rect.Y + rect.Height);

                segments = new System.Windows.Media.PathSegmentCollection();
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height - corner), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + thickness, rect.Y + rect.Height - corner + thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + thickness, rect.Y + rect.Height - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner - thickness, rect.Y + rect.Height - thickness), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + corner, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height), true));

                figure.Segments = segments;
                // Filled with no pen, so the bracket thickness is exactly the computed value, and
                // the clip keeps the fill inside the rect.
                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetFillColor().MediaColor),
                    null, path);
                context.Pop();

                return;
            }
            // Command23 to Command25 repeat the ellipse drawing of Command0 to Command2.
            if (Kind == CommandId.Command23) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawFilled(context, geometry);
                return;
            }
            if (Kind == CommandId.Command24) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawFilledAndStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command25) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawStroked(context, geometry, rect);
                return;
            }
            // An isosceles triangle with its base along the Rect's bottom edge (Y + Height) and
            // its apex at the top centre.
            if (Kind == CommandId.Command29 || Kind == CommandId.Command30 || Kind == CommandId.Command31) {
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                figure.StartPoint = new Point(rect.X, rect.Y + rect.Height);
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + 0.5 * rect.Width, rect.Y), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height), true));
                figure.Segments = segments;

                if (Kind == CommandId.Command29) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command30) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            // A right triangle with its right angle at the Rect's bottom-left corner.
            if (Kind == CommandId.Command32 || Kind == CommandId.Command33 || Kind == CommandId.Command34) {
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                figure.StartPoint = new Point(rect.X, rect.Y);
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y), true));
                figure.Segments = segments;

                if (Kind == CommandId.Command32) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command33) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            // The mirror image of the previous group, with the right angle at the bottom-right
            // corner.
            if (Kind == CommandId.Command35 || Kind == CommandId.Command36 || Kind == CommandId.Command37) {
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);

                figure.StartPoint = new Point(rect.X + rect.Width, rect.Y);
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X, rect.Y + rect.Height), true));
                segments.Add(new System.Windows.Media.LineSegment(new Point(rect.X + rect.Width, rect.Y), true));
                figure.Segments = segments;

                if (Kind == CommandId.Command35) {
                    DrawFilled(context, path);
                    return;
                }
                if (Kind == CommandId.Command36) {
                    DrawFilledAndStroked(context, path, rect);
                    return;
                }
                DrawStroked(context, path, rect);
                return;
            }
            if (Kind == CommandId.Command38 || Kind == CommandId.Command39 || Kind == CommandId.Command40) {
                // The Int32 cast truncates, and CreatePolygon returns null below three corners;
                // the Measurement range starts at 3.
                double corners = this.GetParameterValue("number_of_corners");
                System.Windows.Media.Geometry geometry = CreatePolygon(
                    (Int32)corners, rect, true);

                if (Kind == CommandId.Command38) {
                    DrawFilled(context, geometry);
                    return;
                }

                if (Kind == CommandId.Command39) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }

                DrawStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command41 || Kind == CommandId.Command42 || Kind == CommandId.Command43) {
                double corners = this.GetParameterValue("number_of_corners");
                System.Windows.Media.Geometry geometry = CreatePolygon(
                    (Int32)corners, rect, true);

                if (Kind == CommandId.Command41) {
                    DrawFilled(context, geometry);
                    return;
                }

                if (Kind == CommandId.Command42) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }

                DrawStroked(context, geometry, rect);
                return;
            }
            // pointUp false rotates the polygon by half a step, so an edge rather than a vertex
            // lies across the top.
            if (Kind == CommandId.Command44 || Kind == CommandId.Command45 || Kind == CommandId.Command46) {
                double corners = this.GetParameterValue("number_of_corners");
                System.Windows.Media.Geometry geometry = CreatePolygon(
                    (Int32)corners, rect, false);

                if (Kind == CommandId.Command44) {
                    DrawFilled(context, geometry);
                    return;
                }

                if (Kind == CommandId.Command45) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }

                DrawStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command47 || Kind == CommandId.Command48 || Kind == CommandId.Command49) {
                double corners = this.GetParameterValue("number_of_corners");
                System.Windows.Media.Geometry geometry = CreatePolygon(
                    (Int32)corners, rect, false);

                if (Kind == CommandId.Command47) {
                    DrawFilled(context, geometry);
                    return;
                }

                if (Kind == CommandId.Command48) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }

                DrawStroked(context, geometry, rect);
                return;
            }
            // Plain and dashed lines across the vertical middle of the rect. The thickness is a
            // fraction of the rect height: 0.2 for Command2004 and 0.1 for the others.
            if (Kind == CommandId.Command2001 || Kind == CommandId.Command2002 || Kind == CommandId.Command2003 ||
                Kind == CommandId.Command2004 || Kind == CommandId.Command2005) {
                double fraction = DefaultFraction;
                if (Kind == CommandId.Command2001) {
                    fraction = 0.1;
                }
                else if (Kind == CommandId.Command2002) {
                    fraction = 0.1;
                }
                else if (Kind == CommandId.Command2003) {
                    fraction = 0.1;
                }
                else if (Kind == CommandId.Command2004) {
                    fraction = 0.2;
                }
                else if (Kind == CommandId.Command2005) {
                    fraction = 0.1;
                }

                double thickness = fraction * rect.Height;
                System.Windows.Media.Pen pen = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(this.GetLineColor().MediaColor), thickness);
                // WPF dash lengths are multiples of the pen thickness. With a rect 20 high,
                // Command2002's thickness is 2, so its dashes are 14 long with gaps of 8. The flat
                // dash cap keeps each dash at exactly that length, and Command2001 leaves the dash
                // list empty, which draws a solid line.
                pen.DashStyle = new System.Windows.Media.DashStyle();
                pen.DashCap = System.Windows.Media.PenLineCap.Flat;
                pen.DashStyle.Dashes = new System.Windows.Media.DoubleCollection();
                if (Kind == CommandId.Command2002) {
                    pen.DashStyle.Dashes.Add(7.0);
                    pen.DashStyle.Dashes.Add(4.0);
                }
                else if (Kind == CommandId.Command2003) {
                    pen.DashStyle.Dashes.Add(1.0);
                    pen.DashStyle.Dashes.Add(1.0);
                }
                else if (Kind == CommandId.Command2004) {
                    // With a thickness of 0.2 of the height, 0.3 units come to 0.06 of the height.
                    // On a rect 50 high, dashes and gaps are 3 each.
                    pen.DashStyle.Dashes.Add(0.3);
                    pen.DashStyle.Dashes.Add(0.3);
                }
                else if (Kind == CommandId.Command2005) {
                    // A dash, gap, dot, gap pattern of 7, 2, 1 and 2 thickness units.
                    pen.DashStyle.Dashes.Add(7.0);
                    pen.DashStyle.Dashes.Add(2.0);
                    pen.DashStyle.Dashes.Add(1.0);
                    pen.DashStyle.Dashes.Add(2.0);
                }

                context.DrawLine(pen, new Point(rect.X, rect.Y + 0.5 * rect.Height),
                    new Point(rect.X + rect.Width, rect.Y + 0.5 * rect.Height));
                return;
            }
            // A row of dots along the middle. The diameter is 0.1 of the height and the centre
            // spacing is line_shape_seperation_fraction diameters. With height 40, width 100 and
            // the default 2.0 the diameter is 4, the spacing 8 and count (int)(5 + 12.5) = 17.
            // Indices −2 to 16 then place dots from X − 16 to X + 128, so the row overruns both
            // ends before the clip trims it.
            if (Kind == CommandId.Command2006) {
                double circleHeight = 0.1 * rect.Height;
                double circleWidth = circleHeight;
                double spacing = GetParameterValue("line_shape_seperation_fraction") * circleHeight;
                int count = (Int32)(5 + rect.Width / spacing);

                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                for (int index = -2; index < count; index++) {
                    Rect circle = new Rect(rect.X + index * spacing,
                        rect.Y + 0.5 * rect.Height - 0.5 * circleHeight, circleWidth, circleHeight);
                    System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(circle);
                    context.DrawGeometry(
                        new System.Windows.Media.SolidColorBrush(this.GetLineColor().MediaColor), null, geometry);
                }
                context.Pop();
                return;
            }
            // A row of slanted parallelograms. size is 0.4 of the height, each shape has top and
            // bottom edges half a size long, and the shapes start every 0.9 size. With height 20,
            // size is 8, slant 10 and spacing 7.2, so each top edge starts 6 to the right of its
            // bottom edge.
            if (Kind == CommandId.Command2007) {
                double size = 0.4 * rect.Height;
                double slant = size * 1.25;
                double spacing = size * 0.9;
                int count = (Int32)(5 + rect.Width / spacing);

                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                for (int index = -2; index < count; index++) {
                    System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                    System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                    path.Figures = figures;

                    System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                    System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                    figures.Add(figure);
                    // The start is the bottom-left corner in Rect space, half a size below the
                    // middle. The path goes right, up to the slanted top, left and back to the
                    // start.
                    Point start = new Point(rect.X + index * spacing, rect.Y + 0.5 * rect.Height + 0.5 * size);
                    figure.StartPoint = start;

                    segments.Add(new System.Windows.Media.LineSegment(new Point(start.X + 0.5 * size, start.Y), true));
                    segments.Add(new System.Windows.Media.LineSegment(new Point(start.X + slant, start.Y - size), true));
                    segments.Add(new System.Windows.Media.LineSegment(new Point(start.X + slant - 0.5 * size, start.Y - size), true));
                    segments.Add(new System.Windows.Media.LineSegment(start, true));
                    figure.Segments = segments;

                    context.DrawGeometry(
                        new System.Windows.Media.SolidColorBrush(this.GetLineColor().MediaColor), null, path);
                }
                context.Pop();
                return;
            }
            // A zigzag whose points, one step apart along x, alternate half a step above and below
            // the middle. With height 20 and width 30 the step is 6, the line width 1.2 at the
            // default 0.2, and count (int)(2 + 5) = 7. The points fall at X + 3, X + 9 up to X +
            // 39, and the start half a step left of the rect and the overrun on the right are
            // clipped.
            if (Kind == CommandId.Command2008) {
                double step = 0.3 * rect.Height;
                double lineWidth = step * GetParameterValue("line_stroke_width");
                int count = (Int32)(2 + rect.Width / step);

                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X - 0.5 * step, rect.Y + 0.5 * rect.Height + 0.5 * step);

                for (int index = 0; index < count; index++) {
                    Point point = new Point();
                    point.X = rect.X - 0.5 * step + (index + 1) * step;
                    if (index % 2 == 0) {
                        point.Y = rect.Y + 0.5 * rect.Height - 0.5 * step;
                    }
                    else {
                        point.Y = rect.Y + 0.5 * rect.Height + 0.5 * step;
                    }
                    segments.Add(new System.Windows.Media.LineSegment(point, true));
                }
                figure.Segments = segments;

                context.DrawGeometry(null, new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(this.GetLineColor().MediaColor), lineWidth), path);
                context.Pop();
                return;
            }
            // A wave of half circles. Each ArcSegment spans one step along the middle line with a
            // radius of half a step, sweeping 180 degrees, and alternating clockwise and
            // counterclockwise puts consecutive halves on opposite sides of the line. The step
            // comes from the shared DefaultFraction: at 0.15 and height 20 it is 3, the pen is 0.6
            // wide at the default 0.2, and a width of 30 gives (int)(2 + 10) = 12 arcs ending at X
            // + 36.
            if (Kind == CommandId.Command2009) {
                double step = DefaultFraction * rect.Height;
                double lineWidth = step * GetParameterValue("line_stroke_width");
                int count = (Int32)(2 + rect.Width / step);

                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                path.Figures = figures;

                System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                figures.Add(figure);
                figure.StartPoint = new Point(rect.X, rect.Y + 0.5 * rect.Height);

                for (int index = 0; index < count; index++) {
                    System.Windows.Media.SweepDirection direction;
                    if (index % 2 == 0) {
                        direction = System.Windows.Media.SweepDirection.Clockwise;
                    }
                    else {
                        direction = System.Windows.Media.SweepDirection.Counterclockwise;
                    }
                    segments.Add(new System.Windows.Media.ArcSegment(
                        new Point(rect.X + (index + 1) * step, rect.Y + 0.5 * rect.Height),
                        new Size(0.5 * step, 0.5 * step), 180.0, false, direction, true));
                }
                figure.Segments = segments;

                context.DrawGeometry(null, new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(this.GetLineColor().MediaColor), lineWidth), path);
                context.Pop();
                return;
            }
            // A grid of dots or diamonds whose size does not follow the rect, because the stored
            // radius and spacing are multiplied by scale / reference. With the defaults 300 and
            // 1000 and a scale / reference of 0.01, the radius is 3 and the spacing 10. A 50 × 30
            // rect then gets (int)(3 + 3) = 6 rows and (int)(3 + 5) = 8 columns, with the extra
            // rows and columns clipped.
            if (Kind == CommandId.Command3001 || Kind == CommandId.Command3002) {
                double radius = GetParameterValue("grid_pattern_circle_radius") * (scale / reference);
                double separation = GetParameterValue("grid_pattern_seperation") * (scale / reference);
                int rows = (Int32)(3 + rect.Height / separation);
                int columns = (Int32)(3 + rect.Width / separation);

                context.PushClip(new System.Windows.Media.RectangleGeometry(rect));
                for (int row = 0; row < rows; row++) {
                    for (int column = 0; column < columns; column++) {
                        // The centres start one radius in from the Rect's left and bottom edges
                        // (rect.Y + rect.Height) and step right by column and up by row, so the
                        // grid is anchored at the bottom-left corner.
                        System.Windows.Point center = new System.Windows.Point(radius +
                            column * separation + rect.X,
                            rect.Y + rect.Height - (radius + row * separation));

                        System.Windows.Media.Geometry geometry = null;
                        if (this.Kind == CommandId.Command3001) {
                            geometry = new System.Windows.Media.EllipseGeometry(center, radius, radius);
                        }
                        else {
                            System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
                            System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
                            path.Figures = figures;

                            System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
                            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
                            figures.Add(figure);
                            // A diamond whose four vertices lie one radius above, left of, below
                            // and right of the centre.
                            Point start = new Point(center.X, center.Y - radius);
                            figure.StartPoint = start;

                            segments.Add(new System.Windows.Media.LineSegment(new Point(center.X - radius,
                                center.Y), true));
                            segments.Add(new System.Windows.Media.LineSegment(new Point(center.X,
                                center.Y + radius), true));
                            segments.Add(new System.Windows.Media.LineSegment(new Point(center.X + radius,
                                center.Y), true));
                            segments.Add(new System.Windows.Media.LineSegment(start, true));
                            figure.Segments = segments;

                            geometry = path;
                        }

                        context.DrawGeometry(
                            new System.Windows.Media.SolidColorBrush(this.GetFillColor().MediaColor), null, geometry);
                    }
                }
                context.Pop();
                return;
            }

            // The stars come in six groups of three consecutive kinds, each group holding a
            // filled, a filled-and-stroked and a stroked member. These flags pick the helper
            // without listing the kinds again.
            bool filledStar = Kind == CommandId.Command1001 || Kind == CommandId.Command1004 ||
                Kind == CommandId.Command1007 || Kind == CommandId.Command1010 ||
                Kind == CommandId.Command1013 || Kind == CommandId.Command1016;
            bool filledAndStrokedStar = Kind == CommandId.Command1002 || Kind == CommandId.Command1005 ||
                Kind == CommandId.Command1008 || Kind == CommandId.Command1011 ||
                Kind == CommandId.Command1014 || Kind == CommandId.Command1017;
            bool strokedStar = Kind == CommandId.Command1003 || Kind == CommandId.Command1006 ||
                Kind == CommandId.Command1009 || Kind == CommandId.Command1012 ||
                Kind == CommandId.Command1015 || Kind == CommandId.Command1018;
            if (filledStar || filledAndStrokedStar || strokedStar) {
                // Both values are read only after the kind is known to be a star, because only the
                // star kinds carry star_inset_fraction.
                double points = this.GetParameterValue("number_of_corners");
                double inset = this.GetParameterValue("star_inset_fraction");

                System.Windows.Media.Geometry geometry =
                    CreateStar(
                    (Int32)points, inset, rect);

                if (filledStar) {
                    DrawFilled(context, geometry);
                    return;
                }

                if (filledAndStrokedStar) {
                    DrawFilledAndStroked(context, geometry, rect);
                    return;
                }

                DrawStroked(context, geometry, rect);
                return;
            }
            // Command20001 paints nothing here.
            if (Kind == CommandId.Command20001) {
                return;
            }
            // Command20002 and Command20003 stroke the outer outline with DrawStroked. The visible
            // band and the inset in AdjustBounds are both border_width times the reference size.
            if (Kind == CommandId.Command20002) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.EllipseGeometry(rect);
                DrawStroked(context, geometry, rect);
                return;
            }
            if (Kind == CommandId.Command20003) {
                System.Windows.Media.Geometry geometry = new System.Windows.Media.RectangleGeometry(rect);
                DrawStroked(context, geometry, rect);
                return;
            }
            // The frame kinds paint the outer rect minus the photo window, using CombinedGeometry
            // with Exclude, so the window stays unpainted. The window is computed from bounds, not
            // from the flipped rect, and is converted with ToRect like the outer rect.
            if (Kind == CommandId.Command20004) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameUpper(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
            if (Kind == CommandId.Command20005) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameLeft(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
            if (Kind == CommandId.Command20006) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameRight(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
            if (Kind == CommandId.Command20007) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameLower(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
            if (Kind == CommandId.Command20008) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameTab(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
            if (Kind == CommandId.Command20009) {
                System.Windows.Media.Geometry outer = new System.Windows.Media.RectangleGeometry(rect);

                System.Windows.Media.Geometry inner = new System.Windows.Media.RectangleGeometry(ToRect(GetPhotoFrameFlap(bounds)));
                System.Windows.Media.Geometry frame = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, outer, inner);

                context.DrawGeometry(
                    new System.Windows.Media.SolidColorBrush(this.GetInstantPhotoFillColor().MediaColor),
                    null, frame);
                return;
            }
        }
        /// <summary>
        /// Converts Bounds to a WPF Rect by negating the vertical position, so the Rect's Y is
        /// minus the Bounds' far edge. Bounds (10, 20, 30, 40) become Rect (10, −60, 30, 40),
        /// spanning y −60 to −20, the mirror of 20 to 60. Width and height are unchanged, and all
        /// the geometry in Draw is built in this mirrored space.
        /// </summary>
        public static Rect ToRect(Bounds bounds) {
            return new Rect(bounds.X, -(bounds.Y + bounds.Height),
                bounds.Width, bounds.Height);
        }
        /// <summary>
        /// Fills with fill_color and no pen, and throws KeyNotFoundException for stroke-only kinds.
        /// </summary>
        public void DrawFilled(System.Windows.Media.DrawingContext context,
            System.Windows.Media.Geometry geometry) {
            context.DrawGeometry(
                new System.Windows.Media.SolidColorBrush(this.GetFillColor().MediaColor),
                null, geometry);
        }
        /// <summary>
        /// Clips to the geometry, then fills and strokes it in one DrawGeometry call, where WPF
        /// draws the pen over the fill. The pen is centred on the outline, so its outer half is
        /// clipped and the visible border is half the pen width: with border_width 0.05 and a
        /// reference size of 200 the pen is 20 wide and 10 shows. A border_width of 0 leaves the
        /// pen null, so only the fill is drawn, and Pop removes the clip before returning.
        /// </summary>
        public void DrawFilledAndStroked(System.Windows.Media.DrawingContext context,
            System.Windows.Media.Geometry geometry, Rect rect) {
            context.PushClip(geometry);
            System.Windows.Media.Pen pen = null;
            if (this.GetBorderWidth() > 0.0) {
                pen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(this.GetStrokeColor().MediaColor), 2.0 * this.GetBorderWidth() * CodeFormatter.GetReferenceSize(rect));
            }
            context.DrawGeometry(new System.Windows.Media.SolidColorBrush(this.GetFillColor().MediaColor), 
                pen, geometry);

            context.Pop();
        }
        /// <summary>
        /// Uses the same clip and pen rule as DrawFilledAndStroked but without a fill brush, so
        /// only the inner half of the outline band appears. With border_width 0 nothing is drawn at
        /// all.
        /// </summary>
        public void DrawStroked(System.Windows.Media.DrawingContext context,
            System.Windows.Media.Geometry geometry, Rect rect) {
            context.PushClip(geometry);
            System.Windows.Media.Pen pen = null;
            if (this.GetBorderWidth() > 0.0) {
                pen = new System.Windows.Media.Pen(
                    new System.Windows.Media.SolidColorBrush(this.GetStrokeColor().MediaColor), 2.0 * this.GetBorderWidth() * CodeFormatter.GetReferenceSize(rect));
            }
            context.DrawGeometry(null, pen, geometry);

            context.Pop();
        }
        /// <summary>
        /// Builds a regular polygon inscribed in a circle of half the rect width around the rect
        /// centre; the height does not affect the radius. It returns null for fewer than three
        /// corners. The figure starts at the first vertex and adds one line per corner, the last
        /// one ending back at the start angle.
        /// </summary>
        public System.Windows.Media.Geometry CreatePolygon(int corners, Rect rect, bool pointUp) {
            if (corners < 3) {
                return null;
            }
            double radius = rect.Width / 2;
            System.Windows.Point center = new System.Windows.Point(rect.X + 0.5 * rect.Width,
                rect.Y + 0.5 * rect.Height);

            System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
            System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
            path.Figures = figures;

            System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
            figures.Add(figure);

            // pointUp puts the first vertex straight up at 90 degrees; otherwise the start moves
            // back half a step so the top is an edge. For six corners the step is 60 degrees and
            // the start 60 degrees, giving a flat top between 60 and 120.
            double startAngle = 0.5 * Math.PI;
            if (pointUp) {
                startAngle = 0.5 * Math.PI;
            } else {
                startAngle = 0.5 * Math.PI - 0.5 * (2.0 * Math.PI / corners);
            }

            // y subtracts the sine because Rect space grows downward, so an angle of 90 degrees
            // lands above the centre. For a pentagon in a 100 × 100 rect at the origin, the start
            // is (50, 0) and the next vertex, at 162 degrees, is (2.45, 34.55).
            System.Windows.Point start = new System.Windows.Point(center.X + radius * Math.Cos(startAngle),
                center.Y - radius * Math.Sin(startAngle));

            figure.StartPoint = start;

            for (int index = 0; index < corners; index++) {
                double angle = startAngle + (index + 1) * (2.0 * Math.PI / corners);
                System.Windows.Point vertex = new System.Windows.Point(center.X + radius * Math.Cos(angle),
                    center.Y - radius * Math.Sin(angle));
                segments.Add(new System.Windows.Media.LineSegment(vertex, true));
            }
            figure.Segments = segments;
            return path;
        }
        /// <summary>
        /// Builds a star with its outer vertices on a circle of half the rect width and one inner
        /// vertex between each pair. innerRadius is the apothem of the outer polygon, the distance
        /// from the centre to the middle of an edge, times inset. An inset of 1 would therefore put
        /// the inner vertices on the straight edges between the points. It returns null for fewer
        /// than three points.
        /// </summary>
        public System.Windows.Media.Geometry CreateStar(int points,
            double inset, Rect rect) {
            if (points < 3) {
                return null;
            }

            double step = 2.0 * Math.PI / points;
            double radius = rect.Width / 2;
            // For five points and a width of 100, the step is 72 degrees, the radius 50 and the
            // apothem 50 × cos 36° ≈ 40.45. An inset of 0.5 then gives an inner radius of about
            // 20.23.
            double apothem = radius * Math.Cos(0.5 * step);

            double innerRadius = apothem * inset;
            System.Windows.Point center = new System.Windows.Point(rect.X + 0.5 * rect.Width,
                rect.Y + 0.5 * rect.Height);

            System.Windows.Media.PathGeometry path = new System.Windows.Media.PathGeometry();
            System.Windows.Media.PathFigureCollection figures = new System.Windows.Media.PathFigureCollection();
            path.Figures = figures;

            System.Windows.Media.PathSegmentCollection segments = new System.Windows.Media.PathSegmentCollection();
            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
            figures.Add(figure);

            double startAngle = 0.5 * Math.PI;

            System.Windows.Point start = new System.Windows.Point(center.X + radius * Math.Cos(startAngle),
                center.Y - radius * Math.Sin(startAngle));

            figure.StartPoint = start;

            // Each pass adds the inner vertex half a step before the next outer angle, then that
            // outer vertex. In the five-point example in a 100 × 100 rect, the first inner vertex
            // is at 126 degrees, about (38.11, 33.63).
            for (int index = 0; index < points; index++) {
                double outerAngle = startAngle + (index + 1) * step;
                double innerAngle = outerAngle - 0.5 * step;

                System.Windows.Point innerPoint = new System.Windows.Point(center.X + innerRadius * Math.Cos(innerAngle),
                    center.Y - innerRadius * Math.Sin(innerAngle));

                System.Windows.Point outerPoint = new System.Windows.Point(center.X + radius * Math.Cos(outerAngle),
                        center.Y - radius * Math.Sin(outerAngle));

                segments.Add(new System.Windows.Media.LineSegment(innerPoint, true));

                // The last outer angle is a full turn past the start, so it is skipped, and the
                // closing line below goes to the exact start point instead.
                if (index != points - 1) {
                    segments.Add(new System.Windows.Media.LineSegment(outerPoint, true));
                }
            }
            segments.Add(new System.Windows.Media.LineSegment(start, true));
            figure.Segments = segments;
            return path;
        }

        /// <summary>
        /// Copies by first building fresh defaults for the same kind, then overwriting the flags,
        /// colours and parameters. DisplayNames and LocalizedNames come from those defaults, not
        /// from this style. This style's colour entries replace the default set entirely, so keys
        /// this style lacks are dropped from the copy.
        /// </summary>
        public ShapeStyle Clone() {
            ShapeStyle copy = ShapeStyle.CreateForShape(this.Kind);
            copy.IsInstantPhoto = this.IsInstantPhoto;
            copy.AspectRatio = this.AspectRatio;
            copy.IsScaledByWidth = this.IsScaledByWidth;
            copy.StrokeWidth = this.StrokeWidth;

            copy.Colors.Clear();
            foreach (KeyValuePair<string, NormalizedColor> entry in this.Colors) {
                // Copies each colour entry as it is, so the copy shares the NormalizedColor
                // instances with this style.
                copy.Colors[entry.Key] = entry.Value;
            }

            copy.Parameters.Clear();
            foreach (KeyValuePair<string, Measurement> entry in this.Parameters) {
                // Each Measurement is rebuilt from its current value, range, integer flag and
                // label, so the copy holds its own Measurement objects. The localized label
                // argument is null in the copy.
                Measurement source = this.Parameters[entry.Key];
                copy.Parameters[entry.Key] = new Measurement(source.Minimum, source.Maximum, source.Value,
                    source.IsInteger, source.Label, null);
            }
            return copy;
        }

        /// <summary>
        /// Wraps SerializeInto with a new dictionary. Because SerializeInto is virtual, an override
        /// also runs here and can add its own keys.
        /// </summary>
        public Dictionary<object, object> Serialize(bool full) {
            return SerializeInto(new Dictionary<object, object>(), full);
        }


        /// <summary>
        /// Writes under three keys: "bdi" for the kind as an int, "bdco" for colours and "bdvr" for
        /// parameters. Deserialize reads exactly these keys. Display names and the shape flags
        /// (IsScaledByWidth, AspectRatio, StrokeWidth, IsInstantPhoto) are not written, so a load
        /// does not restore them.
        /// </summary>
        public virtual Dictionary<object, object> SerializeInto(Dictionary<object, object> data, bool full) {
            // The kind is stored as its integer value and Deserialize casts it back, so
            // renumbering the enum would change which kind older data loads as.
            data["bdi"] = (int)this.Kind;

            Dictionary<object, object> colors = new Dictionary<object, object>();
            foreach (KeyValuePair<string, NormalizedColor> entry in this.Colors) {
                // Colours and parameters become nested dictionaries through CodeFormatter, one
                // entry per key, so the keys CreateForShape adds round-trip by name.
                colors[entry.Key] = CodeFormatter.ColorToDictionary(entry.Value);
            }
            data["bdco"] = colors;

            Dictionary<object, object> parameters = new Dictionary<object, object>();
            foreach (KeyValuePair<string, Measurement> entry in this.Parameters) {
                parameters[entry.Key] = CodeFormatter.MeasurementToDictionary(entry.Value);
            }
            data["bdvr"] = parameters;
            return data;
        }

        /// <summary>
        /// Restores the kind, colours and parameters from data shaped as Json.NET returns it: the
        /// kind as a boxed long, and each table and each entry as a JObject. A missing key throws
        /// KeyNotFoundException from the indexer, while a table that is present but null leaves
        /// that table empty. DisplayNames and LocalizedNames stay as they are.
        /// </summary>
        public virtual void Deserialize(Dictionary<object, object> data) {
            // Unboxes to long first because a boxed value can only be unboxed to its own type; a
            // boxed int stored here would throw InvalidCastException.
            this.Kind = (CommandId)(int)(long)data["bdi"];

            // Clearing first means a load replaces every colour, leaving no mix of old and new.
            // IsScaledByWidth, AspectRatio and the other flags keep their current values, because
            // only the kind, colours and parameters are loaded.
            this.Colors.Clear();
            if (data["bdco"] != null) {
                // Converts the JObject to a dictionary, then converts each value's JObject again
                // before CodeFormatter rebuilds the colour.
                Dictionary<object, object> colors = ((Newtonsoft.Json.Linq.JObject)data["bdco"]).ToObject<Dictionary<object, object>>();
                foreach (KeyValuePair<object, object> entry in colors) {
                    this.Colors[(string)entry.Key] = CodeFormatter.ColorFromDictionary(((Newtonsoft.Json.Linq.JObject)colors[(string)entry.Key]).ToObject<Dictionary<object, object>>());
                }
            }
            
            // Parameters are cleared and rebuilt the same way, so a loaded style holds exactly the
            // parameter keys stored in data, whatever its kind's defaults are.
            this.Parameters.Clear();
            if (data["bdvr"] != null) {
                Dictionary<object, object> parameters = ((Newtonsoft.Json.Linq.JObject)data["bdvr"]).ToObject<Dictionary<object, object>>();
                foreach (KeyValuePair<object, object> entry in parameters) {
                    this.Parameters[(string)entry.Key] = CodeFormatter.MeasurementFromDictionary(((Newtonsoft.Json.Linq.JObject)parameters[(string)entry.Key]).ToObject<Dictionary<object, object>>());
                }
            }
        }
    }
}
