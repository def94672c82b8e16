namespace Layout
{
    /// <summary>
    /// Canvas adjustment actions of the main window
    /// </summary>
    public partial class MainWindow
    {
        // ===================================================================================================== //

        #region Move Object Up/Down/Top/Bottom Functions

        /* ============================================================================================================ */

        // ACTION: Sends the selected drawing object to the bottom of the canvas
        private void moveSelectedDrawingObjectToBottom(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Get the selected drawing object first
            DiagramElement selectedObject = viewModel.CurrentPage.SelectedDrawingObject;

            // Check if the selected object is valid
            if (selectedObject != null)
            {
                // ==================================================================== //
                
                // Get the index of the selected drawing object
                int indexOfObject = SelectionIndex.Invoke(viewModel.CurrentPage.SelectedIndices);

                // Check if the selected object is not the bottommost drawing object already
                if (indexOfObject != 0)
                {
                    // Log first
                    LogAction(Constants.Get(3948) != 0, Constants.Get(3952) != 0, StringTable.Resolve(14404));

                    // Remove the item first from the array
                    InstanceHolder111.Invoke(viewModel.CurrentPage.DrawingObjects, indexOfObject);

                    // Next, insert the item to the front of the array
                    SingletonHolder113.Invoke(viewModel.CurrentPage.SelectedIndices);
                    // The target slot comes from a fixed constant, not from indexOfObject, so it
                    // does not depend on how the list shifted after the removal above.
                    // selectedObject was read before the removal. That is why the same element can
                    // be put back here even though its old index no longer refers to it.
                    ItemMover.Invoke(viewModel.CurrentPage.DrawingObjects, Constants.Get(3956), selectedObject);
                    // The selection is rebuilt with a separate constant, not with the insert
                    // position above. In the up and down actions the same variable serves for both
                    // the insert and the selection, so keep these two values in step here too. If
                    // they differ, SelectedIndices marks a different element from the one that was
                    // moved, and the adjustment UI refreshed below shows that element instead.
                    InstanceHolder033.Invoke(viewModel.CurrentPage.SelectedIndices, Constants.Get(3960));

                    // Refresh our canvas first.
                    ApplyConfiguration();

                    // ACTION: Fire the events to update the drawing object adjustment ui
                    Rune.Invoke(this.drawingCanvas);
                }
            }
        }

        // ============================================================================================================ //

        // ACTION: Sends the selected drawing object down (back) one item
        private void moveSelectedDrawingObjectDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Get the selected drawing object first
            DiagramElement selectedObject = viewModel.CurrentPage.SelectedDrawingObject;

            // Check if the selected object is valid
            if (selectedObject != null)
            {
                // ==================================================================== //
                
                // Get the index of the selected drawing object
                int indexOfObject = SelectionIndex.Invoke(viewModel.CurrentPage.SelectedIndices);

                // Check if the selected object is not the bottommost drawing object already
                if (indexOfObject != 0)
                {
                    // Log first
                    LogAction(Constants.Get(3964) != 0, Constants.Get(3968) != 0, StringTable.Resolve(14471));

                    // Remove the item first from the array
                    InstanceHolder111.Invoke(viewModel.CurrentPage.DrawingObjects, indexOfObject);

                    // Get the new position of the selected object after removing
                    // and inserting new
                    int indexOfPosition = indexOfObject - Constants.Get(3972);

                    // Insert the object in the new position now
                    SingletonHolder113.Invoke(viewModel.CurrentPage.SelectedIndices);
                    // indexOfPosition is worked out from the index the element had before it was
                    // taken out, but it is applied to the list as it stands after the removal. The
                    // guard above only lets this run when indexOfObject is not 0. Any change to
                    // the offset constant has to keep the result inside the shortened list.
                    ItemMover.Invoke(viewModel.CurrentPage.DrawingObjects, indexOfPosition, selectedObject);
                    // As in the up action, the selection is rebuilt from indexOfPosition rather
                    // than indexOfObject. The old index now holds whichever element took the moved
                    // element's place after the removal and insert.
                    bool positionChanged = InstanceHolder033.Invoke(viewModel.CurrentPage.SelectedIndices, indexOfPosition);

                    // Refresh our canvas first.
                    ApplyConfiguration();

                    // ACTION: Fire the events to update the drawing object adjustment ui
                    Rune.Invoke(this.drawingCanvas);
                }
            }
        }

        // ============================================================================================================ //

        private void moveSelectedDrawingObjectUp(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Get the selected drawing object first
            DiagramElement selectedObject = viewModel.CurrentPage.SelectedDrawingObject;

            // Check if the selected object is valid
            if (selectedObject != null)
            {
                // ==================================================================== //
                
                // Get the index of the selected drawing object
                int indexOfObject = SelectionIndex.Invoke(viewModel.CurrentPage.SelectedIndices);

                // Check if the selected object is not the topmost drawing object already
                if(indexOfObject != viewModel.CurrentPage.DrawingObjects.Count - Constants.Get(3976))
                {
                    // Log first
                    LogAction(Constants.Get(3980) != 0, Constants.Get(3984) != 0, StringTable.Resolve(14530));

                    // Remove the item first from the array
                    InstanceHolder111.Invoke(viewModel.CurrentPage.DrawingObjects, indexOfObject);

                    // Get the new position of the selected object after removing
                    // and inserting new
                    int indexOfPosition = indexOfObject + Constants.Get(3988);

                    // Insert the object in the new position now
                    SingletonHolder113.Invoke(viewModel.CurrentPage.SelectedIndices);
                    // The guard above compares indexOfObject with a count taken before the
                    // removal, while this insert works on the list after the removal. Both
                    // indexOfObject and the count offset have to be read against the full list,
                    // and indexOfPosition against the shortened one, for the top element to be
                    // left alone.
                    ItemMover.Invoke(viewModel.CurrentPage.DrawingObjects, indexOfPosition, selectedObject);
                    // The moved element is selected again at the same position it was just
                    // inserted at. SelectedIndices was cleared one call earlier, so this leaves
                    // exactly that one index in it. The redraw and the UI refresh then read a
                    // selection that matches the new stack order.
                    bool positionChanged = InstanceHolder033.Invoke(viewModel.CurrentPage.SelectedIndices, indexOfPosition);

                    // Refresh our canvas first.
                    ApplyConfiguration();

                    // ACTION: Fire the events to update the drawing object adjustment ui
                    Rune.Invoke(this.drawingCanvas);
                }
            }
        }

        // ============================================================================================================ //

        #endregion

        /* ============================================================================================================ */

        #region Duplicate Object Functions

        // ACTION: Duplicates the currently selected object and adds it to the canvas
        private void duplicateSelectedObjectAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Ensure that we have an object selected
            if ((int)viewModel.CurrentPage.SelectionMode == Constants.Get(3992) ||
                (int)viewModel.CurrentPage.SelectionMode == Constants.Get(3996))
            {
                // Log first
                LogAction(Constants.Get(4000) != 0, Constants.Get(4004) != 0, StringTable.Resolve(14585));

                // ==================================================================== //

                // Loop through all of our currently selected drawing objects and
                // attach/add their duplicate objects
                foreach (int indexOfObject in viewModel.CurrentPage.SelectedIndices)
                {
                    // Get a reference to the currently selected drawing object
                    DiagramElement selectedObject = viewModel.CurrentPage.DrawingObjects[indexOfObject];

                    // Make an exact copy of the drawing object
                    DiagramElement duplicateObject = selectedObject.Clone();

                    // Offset the new copied object so that it can clearly be seen
                    // by the suer that a new object has been created. We do not need
                    // to perform pixel to point conversions if needed since the
                    // canvas object does that for us - handles the transformation
                    // from pixel position to point position in the canvas
                    duplicateObject.CenterX += Constants.GetDouble(4008);
                    // The shift is applied only to duplicateObject, the value returned by Clone,
                    // and never to selectedObject itself. Only DrawingObjects is added to inside
                    // this loop. SelectedIndices is being enumerated and is left untouched until
                    // the loop ends. Its count is read and it is cleared only after the loop, so
                    // the count still equals the number of duplicates added.
                    duplicateObject.CenterY += Constants.GetDouble(4016);

                    // Add the duplicated drawing object to the canvas now
                    InstanceHolder021.Invoke(viewModel.CurrentPage.DrawingObjects, duplicateObject);
                }

                // Get the number of duplicated drawing objects
                int numberOfDuplicates = SingletonHolder023.Invoke(viewModel.CurrentPage.SelectedIndices);

                // Clear off the current selected drawing objects
                SingletonHolder113.Invoke(viewModel.CurrentPage.SelectedIndices);

                // Select the newest added drawing objects
                for( int index = Constants.Get(4024); index < numberOfDuplicates; index = index + Constants.Get(4032) )
                {
                    // Mark the object on the particular index as selected
                    bool added = InstanceHolder033.Invoke(viewModel.CurrentPage.SelectedIndices, viewModel.CurrentPage.DrawingObjects.Count - index - Constants.Get(4028));
                }

                // Refresh our canvas first.
                ApplyConfiguration();

                // ACTION: Fire the events to update the drawing object adjustment ui
                Rune.Invoke(this.drawingCanvas);
            }
        }

        #endregion

        /* ============================================================================================================ */

        // ACTION: Deletes the currently selected object
        public void DeleteSelectedObjects()
        {
            // Check to see if we currently have a selected object on the canvas
            if (viewModel.CurrentPage.SelectedIndices.Count > Constants.Get(4036))
            {
                // Check if delete is valid - we only allow delete if the selected
                // object is not a gauge DrawingObject or Barcode DrawingObject
                if ((int)viewModel.CurrentPage.SelectionMode == Constants.Get(4040) ||
                    (int)viewModel.CurrentPage.SelectionMode == Constants.Get(4044))
                {
                    // Check to see if we have the gauge dimension type is not
                    // fixed; in this case we must alert the user that they can 
                    // not delete the current dimenions - they have to delete
                    // free form instead
                    if ((int)viewModel.CurrentPage.DimensionType == Constants.Get(4048))
                    {
                        // ==================================================================== //

                        // Log first
                        LogAction(Constants.Get(4052) != 0, Constants.Get(4056) != 0, StringTable.Resolve(14644));

                        // Get the list of all loaded gauge and barcode
                        // drawing objects
                        System.Collections.Generic.List<DiagramElement> loadedGaugeAndBarcodeObjects = InstanceHolder067.Call();

                        // Loop through our dictionary of selected drawing objects:
                        // and for each selected item, we must find it's equivalent 
                        // loaded gauge or barcode object and store it in our loaded
                        // gauge and barcode list above
                        foreach (int indexOfObject in viewModel.CurrentPage.SelectedIndices)
                        {
                            // Store the loaded gauge or barcode drawing object
                            // in the list
                            InstanceHolder021.Invoke(loadedGaugeAndBarcodeObjects, viewModel.CurrentPage.DrawingObjects[indexOfObject]);
                        }

                        // Loop through our loaded gauge and barcode item(s): and 
                        // remove them from the drawing objects list
                        foreach (DiagramElement loadedGaugeOrBarcode in loadedGaugeAndBarcodeObjects)
                        {
                            // Remove the drawing object
                            bool removed = DrawingObjectRemover.Invoke(viewModel.CurrentPage.DrawingObjects, loadedGaugeOrBarcode);
                        }

                        // Perform a general unselect of all selected items
                        // since we removed the currently selected item
                        viewModel.CurrentPage.UnselectAll();

                        // Refresh our canvas first.
                        ApplyConfiguration();

                        // ACTION: Fire the events to update the drawing object adjustment ui
                        Rune.Invoke(this.drawingCanvas);
                    }
                }

                // ==================================================================== //
            }
        }

        // ACTION: Shows the removal context menu for the given button
        public void ShowContextMenu(object sender)
        {
            // Get the context menu from the window resources
            System.Windows.Controls.ContextMenu contextMenu = Singleton69.Call(this, StringTable.Resolve(14695)) as System.Windows.Controls.ContextMenu;

            // Attach the context menu to the button and open it
            InstanceHolder058.Invoke(contextMenu, sender as System.Windows.Controls.Button);
            // Both casts above use "as". contextMenu is null when the resource found under that
            // key is not a ContextMenu, and the button argument is null when sender is not a
            // Button. This call runs in either case. Nothing is logged, removed or redrawn here,
            // so whatever the menu offers has to do that itself.
            SingletonHolder33.Invoke(contextMenu, Constants.Get(4060) != 0);
        }

        // ACTION: Removes the selected drawing object completely
        public void RemoveSelectedDrawingObjects()
        {
            // Check if we have a valid selected object
            if (viewModel.CurrentPage.SelectedDrawingObject != null)
            {
                // Log first
                LogAction(Constants.Get(4064) != 0, Constants.Get(4068) != 0, StringTable.Resolve(14740));

                // Remove the selected item from the array
                InstanceHolder111.Invoke(viewModel.CurrentPage.DrawingObjects, SelectionIndex.Invoke(viewModel.CurrentPage.SelectedIndices));

                // Perform a general unselect of all selected items
                viewModel.CurrentPage.UnselectAll();

                // Refresh our canvas first.
                ApplyConfiguration();

                // ACTION: Fire the events to update the drawing object adjustment ui
                Rune.Invoke(this.drawingCanvas);
            }
        }

        // ACTION: Deletes the currently selected object
        private void deleteSelectedObjectAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Check if we only have one item selected; if so, then we do a double
            // check for certain types of selected items
            if ((int)viewModel.CurrentPage.SelectionMode == Constants.Get(4072))
            {
                // ==================================================================== //

                // Delete selected items now - function will perform all checks
                // inside of it for us
                DeleteSelectedObjects();
            }
            // Else if we have multiple select, then we can assume all two objects
            // are all directly editable - we do not have to do any checks as such
            else if ((int)viewModel.CurrentPage.SelectionMode == Constants.Get(4076))
            {
                // ==================================================================== //
                
                // Check if we have a valid selected drawing object
                if (viewModel.CurrentPage.SelectedDrawingObject != null)
                {
                    // Check if the selected drawing object we want to delete is
                    // a pure image drawing object
                    if ((int)viewModel.CurrentPage.SelectedDrawingObject.Kind == Constants.Get(4080))
                    {
                        // Get a reference to our image drawing object
                        ImageSeries pureImageDrawingObject = (ImageSeries)viewModel.CurrentPage.SelectedDrawingObject;

                        // We do not allow deletion of a pure image drawing object,
                        // unless it is pure embedded
                        if (pureImageDrawingObject.HighlightedItem.Stroke.IsEmpty == false)
                        {
                            // Show the context menu with the removal options
                            this.ShowContextMenu(sender);
                        }
                        else
                        {
                            // Delete the drawing object wrapper completely
                            this.RemoveSelectedDrawingObjects();
                        }
                    }
                    // Check if the selected drawing object we want to delete is
                    // a pure text or barcode drawing object
                    else if ((int)viewModel.CurrentPage.SelectedDrawingObject.Kind == Constants.Get(4084))
                    {
                        // Get a reference to our image drawing object
                        ShapeLayer pureImageDrawingObject = (ShapeLayer)viewModel.CurrentPage.SelectedDrawingObject;

                        // We do not allow deletion of a pure text/barcode 
                        // drawing object, unless it is pure embedded
                        if (pureImageDrawingObject.Stroke.IsEmpty == false)
                        {
                            // Show the context menu with the removal options
                            this.ShowContextMenu(sender);
                        }
                        else
                        {
                            // Delete the drawing object wrapper completely
                            this.RemoveSelectedDrawingObjects();
                        }
                    }
                    else
                    {
                        // Chain to our universal function that handles all
                        // kinds of selected drawing objects removal
                        this.RemoveSelectedDrawingObjects();
                    }
                }
                else
                {
                    // Chain to our universal function that handles all
                    // kinds of selected drawing objects removal
                    this.RemoveSelectedDrawingObjects();
                }

                // ==================================================================== //
            }
        }

        // ACTION: Remove image from drawing object action
        private void removeImageFromSelectedDrawingObjectAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Log first
            LogAction(Constants.Get(4088) != 0, Constants.Get(4092) != 0, StringTable.Resolve(14811));

            // ================================================================================================ //

            if (viewModel.CurrentPage.SelectedDrawingObject != null)
            {
                // Check if the selected drawing object we want to delete is
                // a pure image drawing object
                if ((int)viewModel.CurrentPage.SelectedDrawingObject.Kind == Constants.Get(4096))
                {
                    // Get a reference to our image drawing object
                    ImageSeries pureImageDrawingObject = (ImageSeries)viewModel.CurrentPage.SelectedDrawingObject;

                    // We do not allow deletion of a pure image drawing object,
                    // unless it is pure embedded
                    if (pureImageDrawingObject.HighlightedItem.Stroke.IsEmpty == false)
                    {
                        // Remove the image from the selected drawing object
                        pureImageDrawingObject.HighlightedItem.Stroke = new ImageViewState();
                    }
                }
                // Check if the selected drawing object we want to delete is
                // a pure text or barcode drawing object
                else if ((int)viewModel.CurrentPage.SelectedDrawingObject.Kind == Constants.Get(4100))
                {
                    // Get a reference to our image drawing object
                    ShapeLayer pureImageDrawingObject = (ShapeLayer)viewModel.CurrentPage.SelectedDrawingObject;

                    // We do not allow deletion of a pure text/barcode 
                    // drawing object, unless it is pure embedded
                    if (pureImageDrawingObject.Stroke.IsEmpty == false)
                    {
                        // Remove the image from the selected drawing object
                        pureImageDrawingObject.Stroke = new ImageViewState();
                    }
                }
            }

            // Re-drw our canvas now
            ApplyConfiguration();

            // ACTION: Update our list item ui
            Rune.Invoke(this.drawingCanvas);
        }

        /* ============================================================================================================ */

        // ACTION: Deletes the currently selected object directly
        private void directlyDeleteSelectedDrawingObjectAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Delete the directly selected item action - this will bypass all
            // checks
            this.RemoveSelectedDrawingObjects();
        }

        // =========================================================================================================== //

        // ACTION: Locks or unlocks the selected drawing object
        private void lockUnlockButtonClickAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Open the lock/unlock options of the button
            SingletonHolder33.Invoke(InstanceHolder019.Invoke(this.LockUnlockButton), Constants.Get(4104) != 0);
        }

        /* ============================================================================================================ */

        // ACTION: Handles locking of currently selected item
        private void lockSelectedItemAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Check if we have a valid selected object
            if(viewModel.CurrentPage.SelectedDrawingObject != null)
            {
                // Log first
                LogAction(Constants.Get(4108) != 0, Constants.Get(4112) != 0, StringTable.Resolve(14896));

                // ======================================================= //

                // Set flag indicating the locked status of the drawing object
                viewModel.CurrentPage.SelectedDrawingObject.IsLocked = Constants.Get(4116) != 0;

                // Perform a general unselect of all selected items
                viewModel.CurrentPage.UnselectAll();

                // ======================================================= //

                // Refresh our canvas first.
                ApplyConfiguration();

                // ACTION: Fire the events to update the drawing object adjustment ui
                Rune.Invoke(this.drawingCanvas);
            }
        }

        // ACTION: Handles unlocking of currently selected item
        private void unlockSelectedItemAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // If a change to the canvas adjustment is already being processed already in
            // code, then we should not continue
            if (this.isBusy) return;

            // Check if we have a valid selected object
            if (viewModel.CurrentPage.SelectedDrawingObject != null)
            {
                // Log first
                LogAction(Constants.Get(4120) != 0, Constants.Get(4124) != 0, StringTable.Resolve(14941));

                // ======================================================= //

                // Set flag indicating the unlocked status of the drawing object
                viewModel.CurrentPage.SelectedDrawingObject.IsLocked = Constants.Get(4128) != 0;

                // ======================================================= //

                // Refresh our canvas first.
                ApplyConfiguration();

                // ACTION: Fire the events to update the drawing object adjustment ui
                Rune.Invoke(this.drawingCanvas);
            }
        }

        /* ============================================================================================================ */
    }
}
