/*
 * Holds a sub-rectangle stored as fractions of an outer bounds, an optional colour and an
 * ImageViewState, and maps that sub-rectangle into concrete bounds for layout and hit testing.
 * Inflate does the mapping and HitTest relies on it. CopyTo and Clone make copies, while
 * FillDictionary and ReadFrom convert the state to and from a keyed dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace Layout
{
    public class Viewport
    {
        public const double Tolerance = 1.0E-4;

        public RgbaColor CurrentSelection;

        public ImageViewState Notes;

        /// <summary>
        /// Area is read as fractions of whatever bounds Inflate receives, not as absolute
        /// coordinates.
        /// </summary>
        public Rectangle2 Area = new Rectangle2(ValueTable.GetDouble(22180), ValueTable.GetDouble(22188), ValueTable.GetDouble(22196), ValueTable.GetDouble(22204));

        public Viewport()
        {
            this.CurrentSelection = null;
            this.Area = new Rectangle2(ValueTable.GetDouble(22212), ValueTable.GetDouble(22220), ValueTable.GetDouble(22228), ValueTable.GetDouble(22236));
            this.Notes = new ImageViewState();
        }

        public Viewport(RgbaColor color, Rectangle2 area)
        {
            this.Area = new Rectangle2(ValueTable.GetDouble(22244), ValueTable.GetDouble(22252), ValueTable.GetDouble(22260), ValueTable.GetDouble(22268));
            this.CurrentSelection = color;
            this.Area = area;
            this.Notes = new ImageViewState();
        }

        /// <summary>
        /// Flips the Y axis: the rectangle's top edge becomes -(Y + Height). Rect.Contains counts
        /// points on the edges as inside. The WPF Rect constructor throws if the inset width or
        /// height comes out negative.
        /// </summary>
        public bool HitTest(Rectangle2 bounds, double margin, Point point)
        {
            Rectangle2 inflated = this.Inflate(bounds, margin);
            Rect rect = new Rect(inflated.X, -(inflated.Y + inflated.Height), inflated.Width, inflated.Height);
            return rect.Contains(point);
        }

        public Viewport Clone()
        {
            Viewport viewport = new Viewport();
            this.CopyTo(viewport);
            return viewport;
        }

        /// <summary>
        /// The target must already have a Notes instance, because Notes is copied into it rather
        /// than replaced. Clone meets this through the default constructor.
        /// </summary>
        public void CopyTo(Viewport target)
        {
            target.Area = new Rectangle2(this.Area.X, this.Area.Y, this.Area.Width, this.Area.Height);
            if (this.CurrentSelection != null)
            {
                target.CurrentSelection = new RgbaColor(this.CurrentSelection.Red, this.CurrentSelection.Green, this.CurrentSelection.Blue, this.CurrentSelection.Alpha);
            }
            else
            {
                target.CurrentSelection = null;
            }
            this.Notes.CopyTo(target.Notes);
        }

        /// <summary>
        /// Example: bounds (0, 0, 200, 100) and Area (0.5, 0, 0.5, 1) give the scaled rectangle
        /// (100, 0, 100, 100). Each side is then moved inward by margin, or by margin times a table
        /// factor, depending on where that Area edge lies. The left and right amounts are taken off
        /// the width, and the bottom and top amounts off the height.
        /// </summary>
        public Rectangle2 Inflate(Rectangle2 bounds, double margin)
        {
            double num = (this.Area.X < ValueTable.GetDouble(22116)) ? margin : (margin * ValueTable.GetDouble(22124));
            double num2 = (this.Area.X + this.Area.Width > ValueTable.GetDouble(22132)) ? margin : (margin * ValueTable.GetDouble(22140));
            double num3 = (this.Area.Y < ValueTable.GetDouble(22148)) ? margin : (margin * ValueTable.GetDouble(22156));
            double num4 = (this.Area.Y + this.Area.Height > ValueTable.GetDouble(22164)) ? margin : (margin * ValueTable.GetDouble(22172));
            Rectangle2 scaled = new Rectangle2(bounds.X + bounds.Width * this.Area.X, bounds.Y + bounds.Height * this.Area.Y, bounds.Width * this.Area.Width, bounds.Height * this.Area.Height);
            return new Rectangle2(scaled.X + num, scaled.Y + num3, scaled.Width - (num + num2), scaled.Height - (num3 + num4));
        }

        public Dictionary<object, object> ToDictionary(bool full)
        {
            Dictionary<object, object> dictionary = new Dictionary<object, object>();
            return this.FillDictionary(dictionary, full);
        }

        /// <summary>
        /// The "corner" key is written only when a colour is set, so readers must treat it as
        /// optional.
        /// </summary>
        public Dictionary<object, object> FillDictionary(Dictionary<object, object> dictionary, bool full)
        {
            dictionary["mrect"] = Logger.c811bc4367b642cd4c16382e51e327c96(this.Area);
            if (this.CurrentSelection != null)
            {
                dictionary["corner"] = Logger.c6b001a6235be74338d5e5e3d0d5ad9e3(this.CurrentSelection);
            }
            dictionary["text_properties"] = this.Notes.ToDictionary(full);
            return dictionary;
        }

        /// <summary>
        /// Each nested value must be a JObject, as produced by Json.NET parsing. A missing "mrect"
        /// or "text_properties" key throws. Notes is replaced only after its state has been read.
        /// </summary>
        public void ReadFrom(Dictionary<object, object> dictionary)
        {
            this.Area = Logger.ccd6642d21b8681c446b99467e829efc6(((JObject)dictionary["mrect"]).ToObject<Dictionary<object, object>>());
            if (dictionary.ContainsKey("corner"))
            {
                this.CurrentSelection = Logger.ConvertToItemMap(((JObject)dictionary["corner"]).ToObject<Dictionary<object, object>>());
            }
            else
            {
                this.CurrentSelection = null;
            }
            ImageViewState state = new ImageViewState();
            state.ReadState(((JObject)dictionary["text_properties"]).ToObject<Dictionary<object, object>>());
            this.Notes = state;
        }
    }
}
