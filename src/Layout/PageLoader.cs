/*
 * Reads a JSON resource of nested number lists and turns each outer entry into an ImageSeries of
 * Viewport rectangles. Every series gets the same scale factors and center.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Resources;
using System.Windows;
using Newtonsoft.Json;

namespace Layout
{
    class PageLoader
    {
        public static List<ImageSeries> LoadPages()
        {
            var uri = new Uri(@"/Images/InvitationDesigner/Invitations/Templates/GeometricMerged.json", UriKind.Relative);
            StreamResourceInfo info = Application.GetResourceStream(uri);
            using StreamReader js = new StreamReader(info.Stream);
            string text = js.ReadToEnd();
            // Expected shape: outer list is series, middle list is rectangles, inner list holds
            // four numbers.
            List<List<List<double>>> all = JsonConvert.DeserializeObject<List<List<List<double>>>>(text);

            List<ImageSeries> patternsList = new List<ImageSeries>();
            foreach (var list in all)
            {
                ImageSeries p = new ImageSeries();
                // Empties the series so it holds only the rectangles loaded here.
                p.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    List<double> bounds = list[i];
                    // The first four numbers go to Rectangle2 in order; a shorter list throws.
                    p.Items.Add(new Viewport((RgbaColor)null, new Rectangle2(bounds[0], bounds[1], bounds[2], bounds[3])));
                }
                // These scale and center values are fixed, not read from the JSON.
                p.WidthScaleFactor = 800;
                p.HeightScaleFactor = 615;
                p.CenterX = 50;
                p.CenterY = 50;
                patternsList.Add(p);
            }
            return patternsList;
        }
    }
}
