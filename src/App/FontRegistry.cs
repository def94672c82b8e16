/*
 * Builds and caches lists of font families, styles and weights, and tests or parses style and
 * weight strings. The FontFamilies getter gathers system fonts first, then fonts bundled under the
 * application's fonts folder whose bare name doesn't match a system family, recording each bundled
 * Source with its bare name in FamilyNameMap. FontFamilyComparer reads that map during the final
 * sort so bundled fonts sort by bare name among system fonts. Each list is built once, on first
 * access, and the same instance is returned after that; nothing locks the build.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace App
{
    class FontFamilyComparer: IComparer<FontFamily>
    {
        /// <summary>
        /// Compares by Source, but for bundled fonts uses the mapped bare name, which is Source
        /// minus its first FontsPathPrefix.Length (9) characters, so "./fonts/#Foo" sorts as "Foo".
        /// If either side is null it returns 0.
        /// </summary>
        public int Compare(FontFamily x, FontFamily y)
        {
            if (x != null && y != null)
            {
                string sourceX = x.Source;
                if (FontRegistry.FamilyNameMap.ContainsKey(x.Source))
                {
                    sourceX = FontRegistry.FamilyNameMap[x.Source];
                }
                string sourceY = y.Source;
                if (FontRegistry.FamilyNameMap.ContainsKey(y.Source))
                {
                    sourceY = FontRegistry.FamilyNameMap[y.Source];
                }
                return sourceX.CompareTo(sourceY);
            }
            return 0;
        }
    }

    public class FontRegistry
    {
        static List<FontFamily> fontFamilies = null;
        static List<FontStyle> fontStyles = null;
        static List<FontWeight> fontWeights = null;

        public static string FontsPathPrefix = "./fonts/#";
        public static Dictionary<String, String> FamilyNameMap = new Dictionary<String, String>();
        public static List<FontFamily> FontFamilies
        {
            get
            {
                if (fontFamilies == null)
                {
                    fontFamilies = new List<FontFamily>();
                    List<String> sources = new List<String>();
                    foreach (FontFamily ff in Fonts.SystemFontFamilies)
                    {
                        fontFamilies.Add(ff);
                        sources.Add(ff.Source);
                    }

                    FamilyNameMap = new Dictionary<String, String>();
                    ICollection<FontFamily> fonts = Fonts.GetFontFamilies(new Uri("pack://application:,,,/"), "./fonts/");
                    foreach (FontFamily ff in fonts)
                    {
                        // Skips a bundled font whose bare name equals a system family's Source, so
                        // a family present both ways is listed once, as the system font.
                        if (!sources.Contains(ff.Source.Substring(FontsPathPrefix.Length)))
                        {
                            // Keyed by the full Source because that is what the comparer looks up.
                            FamilyNameMap.Add(ff.Source, ff.Source.Substring(FontsPathPrefix.Length));
                            fontFamilies.Add(ff);
                        }
                    }

                    fontFamilies.Sort(new FontFamilyComparer());
                }
                return fontFamilies;
            }
        }

        public static List<FontStyle> AvailableStyles
        {
            get
            {
                if (fontStyles == null)
                {
                    // Only Normal and Italic are offered, though IsFontStyle also accepts Oblique.
                    fontStyles = new List<FontStyle>();
                    fontStyles.Add(FontStyles.Normal);
                    fontStyles.Add(FontStyles.Italic);
                }
                return fontStyles;
            }
        }

        public static List<FontWeight> AvailableWeights
        {
            get
            {
                if (fontWeights == null)
                {
                    // Kept in this listed order, not sorted by numeric weight, so Heavy comes
                    // before SemiBold.
                    fontWeights = new List<FontWeight>();
                    fontWeights.Add(FontWeights.Thin);
                    fontWeights.Add(FontWeights.Light);
                    fontWeights.Add(FontWeights.Normal);
                    fontWeights.Add(FontWeights.Medium);
                    fontWeights.Add(FontWeights.Heavy);
                    fontWeights.Add(FontWeights.SemiBold);
                    fontWeights.Add(FontWeights.Bold);
                    fontWeights.Add(FontWeights.ExtraLight);
                    fontWeights.Add(FontWeights.ExtraBold);
                    fontWeights.Add(FontWeights.ExtraBlack);
                }
                return fontWeights;
            }
        }

        /// <summary>
        /// Tries the conversion and turns any exception into false, so "Italic" gives true and an
        /// unknown word gives false. ParseFontStyle lets the exception escape, so calling this
        /// first avoids a throw on bad input.
        /// </summary>
        public static bool IsFontStyle(string style)
        {
            try
            {
                FontStyleConverter converter = new FontStyleConverter();
                converter.ConvertFromString(style);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static FontStyle ParseFontStyle(string style)
        {
            FontStyleConverter converter = new FontStyleConverter();
            return (FontStyle)converter.ConvertFromString(style);
        }

        /// <summary>
        /// Same try-convert test as IsFontStyle, using FontWeightConverter; "Bold" passes.
        /// </summary>
        public static bool IsFontWeight(string weight)
        {
            try
            {
                FontWeightConverter converter = new FontWeightConverter();
                converter.ConvertFromString(weight);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static FontWeight ParseFontWeight(string weight)
        {
            FontWeightConverter converter = new FontWeightConverter();
            return (FontWeight)converter.ConvertFromString(weight);
        }
    }
}
