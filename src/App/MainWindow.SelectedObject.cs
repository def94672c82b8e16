/*
 * Handles commands on the current page's selected shapes: nudging a picture's crop window in or
 * out, setting opacity, reordering, duplicating, deleting, removing a placed image and locking.
 * The handlers read the selection from document.CurrentPage through SelectedShape, SelectedIndices
 * and Selection. Most follow the same order: return if isInputLocked is set, check the selection,
 * call captureAndReflectAllUndoRedo before changing anything, change Shapes or the shape, rebuild
 * SelectedIndices, then call RefreshView and Canvas.InvalidateVisual. Both crop handlers use
 * GetSelectedPictureSettings to find the picture settings, whether the shape is a picture, a frame
 * or a grid. Deletion depends on Selection and on whether a frame or grid cell holds an image;
 * when it does, a context menu opens instead of deleting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace App
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The picture settings under the selection: those of a picture, of a frame or of a grid's
        /// selected cell; null when no single such element is selected.
        /// </summary>
        private PictureSettings GetSelectedPictureSettings()
        {
            DrawingObject selected = document.CurrentPage.SelectedShape;
            if (selected == null)
            {
                return null;
            }
            // Kind decides which concrete class the shape is cast to. Each cast relies on Kind
            // matching the object's real class, and any other Kind gives null.
            if (selected.Kind == BlendMode.Multiply)
            {
                return ((PlainPicture)selected).Settings;
            }
            if (selected.Kind == BlendMode.Darken)
            {
                return ((PlainFrame)selected).Picture;
            }
            if (selected.Kind == BlendMode.Overlay)
            {
                // For a grid, the settings come from its currently selected cell, not from the
                // grid itself.
                return ((GridLayout)selected).SelectedCell.Image;
            }
            return null;
        }

        private void cropZoomInAction(object sender, RoutedEventArgs e)
        {
            PictureSettings imageInformation = GetSelectedPictureSettings();
            if (isInputLocked || imageInformation == null)
            {
                return;
            }

            // The offset and scale pair form a crop window. The bounds check below keeps that
            // window inside the unit square on both axes.
            double x = imageInformation.OffsetX;
            double y = imageInformation.OffsetY;
            double w = imageInformation.ScaleX;
            double h = imageInformation.ScaleY;

            // Shrinking the window by 1% on each axis is one zoom-in step.
            double m = w * 0.99;
            double n = h * 0.99;

            if (m <= 1 && n <= 1)
            {
                // Moving the offset by half of the shrink keeps the window centred. With x = 0.2
                // and w = 0.5, m = 0.495 and p = 0.2025, so the centre stays at 0.45.
                double p = x + (0.5 * (-m + w));
                double q = y + (0.5 * (-n + h));

                // The new window is applied only if it lies wholly inside 0..1. Otherwise the
                // click does nothing and no undo step is recorded.
                if (p >= 0 && q >= 0 && p + m <= 1 && q + n <= 1)
                {
                    // The snapshot is taken before the four fields change, so undo restores the
                    // previous window.
                    captureAndReflectAllUndoRedo(true, false, "cropZoomInAction");

                    imageInformation.OffsetX = p;
                    imageInformation.OffsetY = q;
                    imageInformation.ScaleX = m;
                    imageInformation.ScaleY = n;

                    Canvas.InvalidateVisual();    
                }
            }
        }

        private void cropZoomOutAction(object sender, RoutedEventArgs e)
        {
            PictureSettings imageInformation = GetSelectedPictureSettings();
            if (isInputLocked || imageInformation == null)
            {
                return;
            }

            double x = imageInformation.OffsetX;
            double y = imageInformation.OffsetY;
            double w = imageInformation.ScaleX;
            double h = imageInformation.ScaleY;

            // Dividing by 0.99 reverses one zoom-in step up to rounding. With w = 0.5, m is about
            // 0.50505 and the offset moves back by about 0.0025.
            double m = w * (1.0 / 0.99);
            double n = h * (1.0 / 0.99);

            // Zooming out stops when the window would exceed the full picture. Near an edge, the
            // centred growth can also fail the bounds check even though the size alone would fit.
            if (m <= 1 && n <= 1)
            {
                double p = x - (0.5 * (m - w));
                double q = y - (0.5 * (n - h));

                if (p >= 0 && q >= 0 && p + m <= 1 && q + n <= 1)
                {
                    captureAndReflectAllUndoRedo(true, false, "cropZoomOutAction");

                    imageInformation.OffsetX = p;
                    imageInformation.OffsetY = q;
                    imageInformation.ScaleX = m;
                    imageInformation.ScaleY = n;

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void changeOpacityAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.SelectedShape != null)
            {
                // The second argument is true here, unlike every other call to this method in this
                // file.
                captureAndReflectAllUndoRedo(true, true, "changeOpacityAction");
                // Only SelectedShape takes the slider value, even when SelectedIndices holds more
                // than one index.
                document.CurrentPage.SelectedShape.Opacity = OpacitySlider.Value;

                Canvas.InvalidateVisual();
            }
        }

        private void opacityButtonClickedAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 5;
        }

        private void moveUpDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            // Index 0 matches none of the branches, so picking it only refreshes the view.
            if (ArrangeComboBox.SelectedIndex == 1)
            {
                moveSelectedDrawingObjectToTop();
            }
            else if (ArrangeComboBox.SelectedIndex == 2)
            {
                moveSelectedDrawingObjectToBottom();
            }
            else if (ArrangeComboBox.SelectedIndex == 3)
            {
                moveSelectedDrawingObjectUp();
            }
            else if (ArrangeComboBox.SelectedIndex == 4)
            {
                moveSelectedDrawingObjectDown();
            }
            // The refresh shows "Arrange" again, so any entry can be picked once more.
            RefreshView();
        }

        private void moveSelectedDrawingObjectToTop()
        {
            DrawingObject selectedDOBJ = document.CurrentPage.SelectedShape;

            if (selectedDOBJ != null)
            {
                // Only the shape at the lowest selected index moves. It is removed by this index
                // but re-added as selectedDOBJ, so the two are taken to be the same shape.
                int smallest = document.CurrentPage.SelectedIndices.Min;

                // A shape already at the end of Shapes cannot move further, so nothing happens and
                // no undo step is recorded.
                if (smallest != (document.CurrentPage.Shapes.Count - 1))
                {
                    //can be moved
                    captureAndReflectAllUndoRedo(true, false, "moveSelectedDrawingObjectToTop");

                    document.CurrentPage.Shapes.RemoveAt(smallest);

                    document.CurrentPage.SelectedIndices.Clear();

                    // Removing and then appending leaves Count unchanged, so the shape's new index
                    // is Count - 1, and the selection is reset to just that index.
                    document.CurrentPage.Shapes.Add(selectedDOBJ);
                    document.CurrentPage.SelectedIndices.Add(document.CurrentPage.Shapes.Count - 1);

                    this.RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void moveSelectedDrawingObjectToBottom()
        {
            DrawingObject selectedDOBJ = document.CurrentPage.SelectedShape;

            if (selectedDOBJ != null)
            {
                int smallest = document.CurrentPage.SelectedIndices.Min;

                // A shape already at index 0 cannot go lower, so nothing happens and no undo step
                // is recorded.
                if (smallest != 0)
                {
                    //can be moved
                    captureAndReflectAllUndoRedo(true, false, "moveSelectedDrawingObjectToBottom");

                    document.CurrentPage.Shapes.RemoveAt(smallest);

                    document.CurrentPage.SelectedIndices.Clear();

                    // Inserting at 0 shifts every other shape up by one, and the selection becomes
                    // just index 0.
                    document.CurrentPage.Shapes.Insert(0, selectedDOBJ);
                    document.CurrentPage.SelectedIndices.Add(0);

                    this.RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void moveSelectedDrawingObjectDown()
        {
            DrawingObject selectedDOBJ = document.CurrentPage.SelectedShape;

            if (selectedDOBJ != null)
            {
                int smallest = document.CurrentPage.SelectedIndices.Min;

                if (smallest != 0)
                {
                    //can be moved
                    captureAndReflectAllUndoRedo(true, false, "moveSelectedDrawingObjectDown");

                    // Scans downward from the slot just below the shape for the nearest shape it
                    // overlaps, using the document's width, height and settings.
                    int moveTo = smallest - 1;

                    for (; moveTo >= 0; moveTo--)
                    {
                        DrawingObject intermediateDrawingObject = document.CurrentPage.Shapes[moveTo];

                        if (selectedDOBJ.Overlaps(intermediateDrawingObject, document.Settings.Width, document.Settings.Height, document.Settings))
                        {
                            break;
                        }
                    }

                    // If nothing below overlaps, the loop ends at -1 and the shape goes to the
                    // bottom.
                    if (moveTo == -1)
                    {
                        moveTo = 0;
                    }

                    // The scan runs on the unchanged list. Because moveTo is below smallest, the
                    // removal does not shift it, and inserting at moveTo puts the shape just under
                    // the overlapped one. Example: in A,B,C,D with D selected and B overlapping,
                    // the result is A,D,B,C.
                    document.CurrentPage.Shapes.RemoveAt(smallest);

                    document.CurrentPage.SelectedIndices.Clear();

                    document.CurrentPage.Shapes.Insert(moveTo, selectedDOBJ);
                    document.CurrentPage.SelectedIndices.Add(moveTo);

                    this.RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void moveSelectedDrawingObjectUp()
        {
            DrawingObject selectedDOBJ = document.CurrentPage.SelectedShape;

            if (selectedDOBJ != null)
            {
                int smallest = document.CurrentPage.SelectedIndices.Min;

                if (smallest != (document.CurrentPage.Shapes.Count - 1))
                {
                    //can be moved
                    captureAndReflectAllUndoRedo(true, false, "moveSelectedDrawingObjectUp");

                    // Scans upward from the slot just above the shape for the nearest shape it
                    // overlaps.
                    int moveTo = smallest + 1;

                    for (; moveTo < document.CurrentPage.Shapes.Count; moveTo++)
                    {
                        DrawingObject intermediateDrawingObject = document.CurrentPage.Shapes[moveTo];

                        if (selectedDOBJ.Overlaps(intermediateDrawingObject, document.Settings.Width, document.Settings.Height, document.Settings))
                        {
                            break;
                        }
                    }

                    // If nothing above overlaps, moveTo ends at Count. Decrementing gives Count -
                    // 1, which after the removal is the end of the shortened list.
                    if (moveTo == document.CurrentPage.Shapes.Count)
                    {
                        moveTo--;
                    }

                    // Here moveTo is above smallest, so the removal shifts the overlapped shape
                    // down by one, and inserting at moveTo places the selected shape just above
                    // it. Example: in A,B,C,D with A selected and C overlapping, moveTo is 2 and
                    // the result is B,C,A,D.
                    document.CurrentPage.Shapes.RemoveAt(smallest);

                    document.CurrentPage.SelectedIndices.Clear();

                    document.CurrentPage.Shapes.Insert(moveTo, selectedDOBJ);
                    document.CurrentPage.SelectedIndices.Add(moveTo);

                    this.RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void duplicateSelectedObjectAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            // Duplication runs only for these two Selection values; any other value leaves the
            // page unchanged.
            if (document.CurrentPage.Selection == QualityLevel.Low || document.CurrentPage.Selection == QualityLevel.Medium)
            {
                captureAndReflectAllUndoRedo(true, false, "duplicateSelectedObjectAction");

                // Clones are appended at the end of Shapes, so the indices being iterated still
                // point at the original shapes.
                foreach (int index in document.CurrentPage.SelectedIndices)
                {
                    DrawingObject duplicatedDrawingObject = document.CurrentPage.Shapes[index].Clone();
                    // Each clone is offset by 0.02 on both axes so it does not sit exactly on top
                    // of its source.
                    duplicatedDrawingObject.CenterX += 0.02;
                    duplicatedDrawingObject.CenterY += 0.02;

                    document.CurrentPage.Shapes.Add(duplicatedDrawingObject);
                }

                // The count is read before Clear because it fixes how many trailing slots hold the
                // clones.
                int cloneCount = document.CurrentPage.SelectedIndices.Count;
                document.CurrentPage.SelectedIndices.Clear();

                // The selection moves to the new clones, which occupy the last cloneCount slots.
                // Example: 3 clones in a list of 10 select 9, 8 and 7.
                for (int i = 0; i < cloneCount; i++)
                {
                    document.CurrentPage.SelectedIndices.Add(document.CurrentPage.Shapes.Count - i - 1);
                }

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        public void deleteSelectedImmidiately()
        {
            if (document.CurrentPage.SelectedIndices.Count > 0)
            {
                // Only these two Selection values allow deletion; any other value leaves the page
                // unchanged.
                if (document.CurrentPage.Selection == QualityLevel.Medium || document.CurrentPage.Selection == QualityLevel.Low)
                {
                    // Deletion is skipped while ActiveHandle is anything other than None.
                    if (document.CurrentPage.ActiveHandle == HitRegion.None)
                    {
                        captureAndReflectAllUndoRedo(true, false, "deleteSelectedImmidiately");

                        // Shapes are gathered first and removed by reference afterwards. Removing
                        // by index inside the loop would shift later selected indices and delete
                        // the wrong shapes.
                        List<DrawingObject> toDelete = new List<DrawingObject>();

                        foreach (int index in document.CurrentPage.SelectedIndices)
                        {
                            toDelete.Add(document.CurrentPage.Shapes[index]);
                        }

                        foreach (DrawingObject shape in toDelete)
                        {
                            document.CurrentPage.Shapes.Remove(shape);
                        }

                        // The stored indices no longer match the shortened list, so the selection
                        // is cleared rather than kept.
                        document.CurrentPage.ClearSelection();

                        RefreshView();

                        Canvas.InvalidateVisual();
                    }
                }
            }
        }

        public void deleteImageOrWholeMenu(object sender)
        {
            // The menu is looked up among the window's resources and opens anchored to the clicked
            // button. If sender is not a Button, the target is null.
            ContextMenu contextMenu =  this.FindResource("deleteImageOrWholeMenu") as ContextMenu;
            contextMenu.PlacementTarget = sender as Button;
            contextMenu.IsOpen = true;
        }

        public void directlyDeleteSelectedDrawingObject()
        {
            if (document.CurrentPage.SelectedShape != null)
            {
                captureAndReflectAllUndoRedo(true, false, "directlyDeleteSelectedDrawingObject");

                // Only the lowest selected index is removed, however many indices are selected.
                document.CurrentPage.Shapes.RemoveAt(document.CurrentPage.SelectedIndices.Min);

                document.CurrentPage.ClearSelection();

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void deleteSelectedObjectAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            // With Medium, every selected index is deleted at once. With Low, only the single
            // SelectedShape is handled, and it may prompt first.
            if (document.CurrentPage.Selection == QualityLevel.Medium)
            {
                deleteSelectedImmidiately();
            }
            else if (document.CurrentPage.Selection == QualityLevel.Low)
            {
                if (document.CurrentPage.SelectedShape != null)
                {
                    // A grid whose selected cell holds an image, or a frame holding a picture,
                    // opens the menu instead of deleting. The return skips the direct delete
                    // below.
                    if (document.CurrentPage.SelectedShape.Kind == BlendMode.Overlay)
                    {
                        GridLayout grid = (GridLayout)document.CurrentPage.SelectedShape;

                        if (!grid.SelectedCell.Image.HasNoImage)
                        {
                            deleteImageOrWholeMenu(sender);

                            return;
                        }
                    }
                    else if (document.CurrentPage.SelectedShape.Kind == BlendMode.Darken)
                    {
                        PlainFrame frame = (PlainFrame)document.CurrentPage.SelectedShape;

                        if (!frame.Picture.HasNoImage)
                        {
                            deleteImageOrWholeMenu(sender);

                            return;
                        }
                    }

                    // Reached for every other Kind, and for grids or frames without an image.
                    directlyDeleteSelectedDrawingObject();
                }
            }
        }

        private void removeImageFromSelectedDrawingObjectAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            captureAndReflectAllUndoRedo(true, false, "removeImageFromSelectedDrawingObjectAction");

            if (document.CurrentPage.SelectedShape != null)
            {
                if (document.CurrentPage.SelectedShape.Kind == BlendMode.Overlay)
                {
                    GridLayout grid = (GridLayout)document.CurrentPage.SelectedShape;

                    if (!grid.SelectedCell.Image.HasNoImage)
                    {
                        // A new PictureSettings replaces the old one instead of clearing fields in
                        // place, and the grid stays on the page.
                        grid.SelectedCell.Image = new PictureSettings();
                    }
                }
                else if (document.CurrentPage.SelectedShape.Kind == BlendMode.Darken)
                {
                    PlainFrame frame = (PlainFrame)document.CurrentPage.SelectedShape;

                    if (!frame.Picture.HasNoImage)
                    {
                        // The frame keeps its place on the page and receives an empty
                        // PictureSettings.
                        frame.Picture = new PictureSettings();
                    }
                }
            }

            RefreshView();

            Canvas.InvalidateVisual();
        }

        private void directlyDeleteSelectedDrawingObjectAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            directlyDeleteSelectedDrawingObject();
        }

        private void lockUnlockButtonClickAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            // The button only opens its context menu; nothing in the document changes here.
            LockButton.ContextMenu.IsOpen = true;
        }

        private void lockSelectedItemAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.SelectedShape != null)
            {
                captureAndReflectAllUndoRedo(true, false, "lockSelectedItemAction");

                // Only SelectedShape is locked, and the whole selection is cleared afterwards.
                document.CurrentPage.SelectedShape.IsLocked = true;

                document.CurrentPage.ClearSelection();

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }
        
    }
}
