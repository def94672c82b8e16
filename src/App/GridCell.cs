using System;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace App
{
    /// <summary>
    /// One cell of a collage grid: its rectangle as fractions of the grid, an optional solid
    /// colour shown instead of a picture, and the picture with its crop window.
    /// </summary>
    public class GridCell
    {
        public NormalizedColor BackgroundColor;
        public Bounds RelativeBounds;
        public PictureSettings Image;

        public GridCell()
            : this(null, new Bounds(0, 0, 1, 1))
        {
        }

        public GridCell(NormalizedColor backgroundColor, Bounds relativeBounds)
        {
            BackgroundColor = backgroundColor;
            RelativeBounds = relativeBounds;
            Image = new PictureSettings();
        }

        public GridCell Clone()
        {
            GridCell cell = new GridCell(BackgroundColor, new Bounds(RelativeBounds.X, RelativeBounds.Y, RelativeBounds.Width, RelativeBounds.Height));
            Image.CopyTo(cell.Image);
            return cell;
        }

        /// <summary>
        /// Maps the relative rectangle into the grid bounds and insets it by half the cell spacing
        /// on every side, so neighbouring cells are one spacing apart.
        /// </summary>
        public Bounds GetCellBounds(Bounds gridBounds, double cellScale)
        {
            Bounds cell = new Bounds(gridBounds.X + RelativeBounds.X * gridBounds.Width,
                gridBounds.Y + RelativeBounds.Y * gridBounds.Height,
                RelativeBounds.Width * gridBounds.Width,
                RelativeBounds.Height * gridBounds.Height);
            return CodeFormatter.Inset(cell, cellScale / 2, cellScale / 2);
        }

        /// <summary>
        /// The point is in the flipped space the cells are drawn in.
        /// </summary>
        public bool ContainsPoint(Bounds gridBounds, double cellScale, Point point)
        {
            return DrawingObject.GetFlippedRect(GetCellBounds(gridBounds, cellScale)).Contains(point);
        }

        public Dictionary<object, object> ToDictionary(bool forExport)
        {
            Dictionary<object, object> dictionary = new Dictionary<object, object>();
            dictionary["gcx"] = RelativeBounds.X;
            dictionary["gcy"] = RelativeBounds.Y;
            dictionary["gcw"] = RelativeBounds.Width;
            dictionary["gch"] = RelativeBounds.Height;
            if (BackgroundColor != null)
            {
                dictionary["gcc"] = CodeFormatter.ColorToDictionary(BackgroundColor);
            }
            dictionary["gcip"] = Image.ToDictionary(forExport);
            return dictionary;
        }

        public void ReadState(Dictionary<object, object> state)
        {
            RelativeBounds = new Bounds(Convert.ToDouble(state["gcx"]), Convert.ToDouble(state["gcy"]), Convert.ToDouble(state["gcw"]), Convert.ToDouble(state["gch"]));
            BackgroundColor = null;
            if (state.ContainsKey("gcc"))
            {
                BackgroundColor = CodeFormatter.ColorFromDictionary(((JObject)state["gcc"]).ToObject<Dictionary<object, object>>());
            }
            Image = new PictureSettings();
            Image.ReadState(((JObject)state["gcip"]).ToObject<Dictionary<object, object>>());
        }
    }
}
