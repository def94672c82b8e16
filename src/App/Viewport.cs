using System;
using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// Page size settings: width and height in a length unit, the resolution in pixels per inch
    /// and the pixel size that follows from them. Also stands for the entries of the preset list,
    /// including its group headers and the custom entry.
    /// </summary>
    public class Viewport
    {
        public double Width;
        public double Height;
        public ElementSize Unit;
        public int Resolution;
        public bool IsOrientationFixed;
        public bool IsCustom;
        public bool IsGroupHeader;
        private string displayName;

        public Viewport()
        {
        }

        public Viewport(double width, double height, ElementSize unit, int resolution, bool isOrientationFixed, string displayName)
        {
            Width = width;
            Height = height;
            Unit = unit;
            Resolution = resolution;
            IsOrientationFixed = isOrientationFixed;
            this.displayName = displayName;
        }

        public int PixelWidth
        {
            get { return ToPixels(Width, Unit, Resolution); }
        }

        public int PixelHeight
        {
            get { return ToPixels(Height, Unit, Resolution); }
        }

        /// <summary>
        /// The page width in pixels, the reference size that shapes scale their stored sizes by.
        /// </summary>
        public double ReferenceWidth
        {
            get { return PixelWidth; }
        }

        /// <summary>
        /// A preset without a name of its own is shown by its size, e.g. "6 x 4 in".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (displayName != null || IsCustom || IsGroupHeader)
                {
                    return displayName;
                }
                return CodeFormatter.FormatNumber(Width) + " x " + CodeFormatter.FormatNumber(Height) + " " + GetUnitSuffix(Unit);
            }
        }

        public static Viewport CreateDefault()
        {
            return new Viewport(6, 4, ElementSize.Unset, 300, false, null);
        }

        private static Viewport CreateHeader(string name)
        {
            Viewport header = new Viewport(0, 0, ElementSize.Large, 96, false, name);
            header.IsGroupHeader = true;
            return header;
        }

        /// <summary>
        /// The presets in the order the size dialog lists them: group headers, sizes, and the
        /// custom entry last.
        /// </summary>
        public static List<Viewport> GetDefaultSizes()
        {
            List<Viewport> sizes = new List<Viewport>();
            sizes.Add(CreateHeader("Photo"));
            sizes.Add(new Viewport(6, 4, ElementSize.Unset, 300, false, null));
            sizes.Add(new Viewport(7, 5, ElementSize.Unset, 300, false, null));
            sizes.Add(new Viewport(10, 8, ElementSize.Unset, 300, false, null));
            sizes.Add(CreateHeader("Paper"));
            sizes.Add(new Viewport(210, 297, ElementSize.Medium, 300, false, "A4 (210 x 297 mm)"));
            sizes.Add(new Viewport(8.5, 11, ElementSize.Unset, 300, false, "Letter (8.5 x 11 in)"));
            sizes.Add(CreateHeader("Screen"));
            sizes.Add(new Viewport(1920, 1080, ElementSize.Large, 96, true, "HD (1920 x 1080 px)"));
            Viewport custom = new Viewport(0, 0, ElementSize.Large, 96, false, "Custom Size");
            custom.IsCustom = true;
            sizes.Add(custom);
            return sizes;
        }

        /// <summary>
        /// Converts a length to whole pixels, truncating: inch × dpi, cm × dpi / 2.54,
        /// mm × dpi / 25.4; pixels stay as they are.
        /// </summary>
        public static int ToPixels(double value, ElementSize unit, int resolution)
        {
            switch (unit)
            {
                case ElementSize.Unset:
                    return (int)(value * resolution);
                case ElementSize.Small:
                    return (int)(value / 2.54 * resolution);
                case ElementSize.Medium:
                    return (int)(value / 25.4 * resolution);
                default:
                    return (int)value;
            }
        }

        public static double FromPixels(int pixels, ElementSize unit, int resolution)
        {
            switch (unit)
            {
                case ElementSize.Unset:
                    return (double)pixels / resolution;
                case ElementSize.Small:
                    return pixels * 2.54 / resolution;
                case ElementSize.Medium:
                    return pixels * 25.4 / resolution;
                default:
                    return pixels;
            }
        }

        public static string GetUnitSuffix(ElementSize unit)
        {
            switch (unit)
            {
                case ElementSize.Unset:
                    return "in";
                case ElementSize.Small:
                    return "cm";
                case ElementSize.Medium:
                    return "mm";
                default:
                    return "px";
            }
        }

        /// <summary>
        /// The largest width or height in pixels that a page may have.
        /// </summary>
        public static int GetMaxPixelSize()
        {
            return 10000;
        }

        public Dictionary<object, object> ToDictionary(bool forOutput)
        {
            Dictionary<object, object> dictionary = new Dictionary<object, object>();
            dictionary["szw"] = Width;
            dictionary["szh"] = Height;
            dictionary["szu"] = (int)Unit;
            dictionary["szr"] = Resolution;
            dictionary["szof"] = IsOrientationFixed;
            return dictionary;
        }

        public void FromDictionary(Dictionary<object, object> dictionary)
        {
            Width = Convert.ToDouble(dictionary["szw"]);
            Height = Convert.ToDouble(dictionary["szh"]);
            Unit = (ElementSize)Convert.ToInt32(dictionary["szu"]);
            Resolution = Convert.ToInt32(dictionary["szr"]);
            IsOrientationFixed = Convert.ToBoolean(dictionary["szof"]);
        }
    }
}
