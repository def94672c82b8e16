/*
 * Reads a JSON resource bundled with the application and turns it into a list of GridLayout
 * objects. The JSON is a list of grids, each a list of cells, and each cell a list of numbers
 * whose first four become a Bounds. Every grid then gets width and height scale factors of 0.9 and
 * a centre of 0.5, 0.5.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Windows.Resources;
using System.Windows;
namespace App
{
    class GridLoader
    {
        public GridLoader()
        {

        }
        public static List<GridLayout> LoadGrids()
        {
            Uri uri = new
                 Uri(@"/MiscResources/grids.json",
                 UriKind.Relative);
            // GetResourceStream returns null when the resource is missing, and the next line then
            // throws. The reader, and the resource stream with it, is disposed when the method ends.
            StreamResourceInfo fileResourceInfo = Application.GetResourceStream(uri);
            using StreamReader reader = new StreamReader(fileResourceInfo.Stream);
            String json = reader.ReadToEnd();
            // For example, [[[0,0,0.5,1],[0.5,0,0.5,1]]] yields one grid with two cells; a cell
            // with fewer than four numbers throws ArgumentOutOfRangeException, and numbers after
            // the fourth are ignored.
            List<List<List<double>>> items =
           JsonConvert.DeserializeObject<List<List<List<double>>>>(json);
            List<GridLayout> grids =
                new List<GridLayout>();
            foreach (List<List<double>> cells in items)
            {
                GridLayout grid
                    = new GridLayout();
                // Clear drops any cells the GridLayout constructor may have added, so each grid
                // holds only its JSON cells in file order.
                grid.cells.Clear();
                for (int i = 0; i < cells.Count; i++)
                {
                    List<double> cell = cells[i];
                    grid.cells
                        .Add(new GridCell(null,
                            new Bounds(cell[0], cell[1], cell[2], cell[3])));
                }
                grid.WidthScaleFactor = 0.9;
                grid.HeightScaleFactor = 0.9;
                grid.CenterX = 0.5;
                grid.CenterY = 0.5;
                grids.Add(grid);
            }
            return grids;
        }
    }
}
