/*
 * Builds the chart's background visuals and finds which chart items lie under a point. RenderGrid
 * adds up to two DrawingVisuals to a ContainerVisual passed in by the caller: first a grid of
 * square cells, unless the image is flagged special, then a solid background fill when Mode is
 * Colored. FindHits returns the indices of unlocked, visible items that contain a point.
 * IsMultiSelectPressed reports whether either Ctrl key is down.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Management;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json.Linq;

namespace Layout
{
    public partial class ChartRenderer
    {
        public void RenderGrid(ContainerVisual dc, double w, double h, bool isSpecialTypeOfImage)
        {
            if (isSpecialTypeOfImage == false)
            {
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dcv = dv.RenderOpen();
                try
                {
                    // The clip stops the partial last row and column, which the +1 counts below
                    // add, from drawing past w by h.
                    dcv.PushClip(new RectangleGeometry(new Rect(0, 0, w, h)));
                    double gridsize = ValueTable.GetDouble(18900);
                    // Example: w = 95 and a cell size of 10 give 9 + 1 = 10 columns, which reach x
                    // = 100 before clipping.
                    int col = (int)(w / gridsize) + 1;
                    for (int i = (int)(h / gridsize) + 1, j = 0; j < i; j += 1)
                    {
                        for (int z = 0; z < col; z += 1)
                        {
                            RgbaColor cellColor;
                            // Only cells whose row and column indices are both multiples of 10
                            // take the first color, and the multiples-of-20 test always falls
                            // inside that case.
                            if (((j % 10 == 0) && (z % 10 == 0)) ||
                                ((j % 20 == 0) && (z % 20 == 0)))
                                cellColor = new RgbaColor(0, 0, 500, 500);
                            else
                                cellColor = new RgbaColor(0, 0, 1000, 1000);

                            dcv.DrawRectangle(new SolidColorBrush(cellColor.MediaColor), null, new Rect(z * gridsize, j * gridsize, gridsize, gridsize));
                        }
                    }
                }
                finally
                {
                    // Closing commits the drawing to dv, and the finally block closes it even if
                    // drawing throws.
                    if (dcv != null)
                        dcv.Close();
                }

                dc.Children.Add(dv);
            }
            if (Mode == CellState.Colored)
            {
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dcv = dv.RenderOpen();
                try
                {
                    dcv.DrawRectangle(new SolidColorBrush(new RgbaColor(BackgroundColor.Red, BackgroundColor.Green, BackgroundColor.Blue, BackgroundOpacity).MediaColor), null, new Rect(0, 0, w, h));
                }
                finally
                {
                    if (dcv != null)
                        dcv.Close();
                }
                // This fill is added after the grid, so it comes later in the container's child
                // order and renders above the grid.
                dc.Children.Add(dv);
            }
        }
        public List<int> FindHits(Point2 point, double w, double h, Measurement opti)
        {
            List<int> list = new List<int>();
            // Walks Items from the end, so the returned indices run from highest to lowest, and an
            // empty list means nothing was hit.
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                DiagramElement shape = Items[i];
                if (shape.IsLocked == false && shape.IsVisible)
                {
                    if (shape.ContainsPoint(point, w, h, opti))
                    {
                        list.Add(i);
                    }
                }
            }
            return list;
        }

        private bool IsMultiSelectPressed(MouseButtonEventArgs e)
        {
            // The event args are not read; this checks the live keyboard state instead.
            return Keyboard.IsKeyDown(Key.LeftCtrl) ||
                                            Keyboard.IsKeyDown(Key.RightCtrl);

        }
    }
}
