/*
 * Holds the MainWindow handlers that change the layers of the current page. These handlers nudge
 * the selected layers, add an element or a picture chosen from a list box, edit the project
 * description, and lock, move or delete a layer from its row buttons. All of them work on
 * viewModel.CurrentPage and drawingCanvas, and the row and selection handlers do nothing while
 * isBusy is set. Most paths call PushUndo before they change anything, then call Rune.Invoke on
 * drawingCanvas after the change.
 */
using System; using System.Diagnostics; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Windows; using System.Windows.Controls; using System.Windows.Data; using System.Windows.Documents; using System.Windows.Input; using System.Windows.Media; using System.Windows.Media.Imaging; using System.Windows.Shapes; using System.IO; using System.Reflection; using System.Threading; using System.ComponentModel; using System.Data; using System.Collections.Specialized; namespace Layout {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// The nudge runs only when three checks pass: the value computed from SelectedIndices
        /// exceeds a threshold, the page Mode equals one of two accepted values, and EditState
        /// equals one expected value. If any check fails, the call does nothing and no undo entry
        /// is recorded.
        /// </summary>
        public void NudgeSelectedLayersLeft()
        {
            if (SingletonHolder023.Invoke(viewModel.CurrentPage.SelectedIndices) > Constants.Get(4932))
            {
                if ((int)viewModel.CurrentPage.Mode == Constants.Get(4936) || (int)viewModel.CurrentPage.Mode == Constants.Get(4940))
                {
                    if ((int)viewModel.CurrentPage.EditState == Constants.Get(4944))
                    {
                        // Undo is pushed once, before the loop, so it comes before any selected
                        // element has been moved.
                        PushUndo(Constants.Get(4948) != 0, Constants.Get(4952) != 0, StringTable.Resolve(16877));
                        // Each selected index fetches its element from Elements, and every element
                        // gets the same fixed step from Constants.GetDouble, so the spacing
                        // between the selected elements does not change.
                        foreach (int layerIndex in viewModel.CurrentPage.SelectedIndices)
                        {
                            DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                            element.CenterY -= Constants.GetDouble(4956);
                        }
                        Rune.Invoke(drawingCanvas);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same guard, undo and loop sequence as NudgeSelectedLayersLeft; only the
        /// constants read and the coordinate changed differ.
        /// </summary>
        public void NudgeSelectedLayersUp()
        {
            if (SingletonHolder023.Invoke(viewModel.CurrentPage.SelectedIndices) > Constants.Get(4964))
            {
                if ((int)viewModel.CurrentPage.Mode == Constants.Get(4968) || (int)viewModel.CurrentPage.Mode == Constants.Get(4972))
                {
                    if ((int)viewModel.CurrentPage.EditState == Constants.Get(4976))
                    {
                        PushUndo(Constants.Get(4980) != 0, Constants.Get(4984) != 0, StringTable.Resolve(16877));
                        foreach (int layerIndex in viewModel.CurrentPage.SelectedIndices)
                        {
                            DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                            element.CenterX -= Constants.GetDouble(4988);
                        }
                        Rune.Invoke(drawingCanvas);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same sequence as the other nudges, but this one adds the step instead of
        /// subtracting it.
        /// </summary>
        public void NudgeSelectedLayersDown()
        {
            if (SingletonHolder023.Invoke(viewModel.CurrentPage.SelectedIndices) > Constants.Get(4996))
            {
                if ((int)viewModel.CurrentPage.Mode == Constants.Get(5000) || (int)viewModel.CurrentPage.Mode == Constants.Get(5004))
                {
                    if ((int)viewModel.CurrentPage.EditState == Constants.Get(5008))
                    {
                        PushUndo(Constants.Get(5012) != 0, Constants.Get(5016) != 0, StringTable.Resolve(16877));
                        foreach (int layerIndex in viewModel.CurrentPage.SelectedIndices)
                        {
                            DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                            element.CenterX += Constants.GetDouble(5020);
                        }
                        Rune.Invoke(drawingCanvas);
                    }
                }
            }
        }
        /// <summary>
        /// Pushes undo, then works out a position from a viewport computed over a rectangle sized
        /// from drawingCanvas, and passes the element, that position and two viewport values to
        /// viewModel.DrawElement.
        /// </summary>
        public void ApplyLayerGeometry(DiagramElement element)
        {
            PushUndo(Constants.Get(5028) != 0, Constants.Get(5032) != 0, StringTable.Resolve(16946));
            System.Windows.Rect viewport = ComputeViewport(new System.Windows.Rect(Constants.GetDouble(5036), Constants.GetDouble(5044), SingletonHolder40.Invoke(drawingCanvas), FlowMarker.Invoke(drawingCanvas)));
            // Each coordinate is a canvas dimension times a factor that grows with
            // Logger.GetScaleFactor() times Logger.GetZoomFactor(), minus a value read from the
            // viewport. The X coordinate uses the SingletonHolder40 dimension and the Y coordinate
            // uses the FlowMarker dimension.
            Point2 position = new Point2(SingletonHolder40.Invoke(drawingCanvas) * (Constants.GetDouble(5052) + Constants.GetDouble(5060) * Logger.GetScaleFactor() * Logger.GetZoomFactor()) - SingletonHolder84.Run(ref viewport), FlowMarker.Invoke(drawingCanvas) * (Constants.GetDouble(5068) + Constants.GetDouble(5076) * Logger.GetScaleFactor() * Logger.GetZoomFactor()) - InstanceHolder103.Run(ref viewport));
            viewModel.DrawElement(element, position, RectHeightReader.Run(ref viewport), RectBottomReader.Run(ref viewport));
            Rune.Invoke(drawingCanvas);
            // ApplyConfiguration and the SingletonHolder65 call come after drawing and after
            // Rune.Invoke, which is the same order that AddPicture uses.
            ApplyConfiguration();
            bool result = SingletonHolder65.Invoke(drawingCanvas);
        }
        /// <summary>
        /// Uses the same sequence as ApplyLayerGeometry, but computes no position; DrawCachedImage
        /// gets only the path and two values read from the viewport.
        /// </summary>
        public void AddPicture(string picturePath)
        {
            PushUndo(Constants.Get(5084) != 0, Constants.Get(5088) != 0, StringTable.Resolve(17005));
            System.Windows.Rect viewport = ComputeViewport(new System.Windows.Rect(Constants.GetDouble(5092), Constants.GetDouble(5100), SingletonHolder40.Invoke(drawingCanvas), FlowMarker.Invoke(drawingCanvas)));
            viewModel.DrawCachedImage(picturePath, RectHeightReader.Run(ref viewport), RectBottomReader.Run(ref viewport));
            Rune.Invoke(drawingCanvas);
            ApplyConfiguration();
            SingletonHolder65.Invoke(drawingCanvas);
        }
        private void picturesListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The selected index is checked against the lower bound before it is used to pick a
            // key from imageIds.
            if (InstanceHolder113.Invoke(imageBrowser) >= Constants.Get(5108))
            {
                // The key picked from imageIds at the list's selected index becomes the picture
                // path.
                AddPicture(Label3.Invoke(viewModel.imageIds, InstanceHolder113.Invoke(imageBrowser)));
            }
        }
        private void listBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (InstanceHolder113.Invoke(listBox) >= Constants.Get(5112))
            {
                // The element behind the clicked item is cloned, so the list item's own element is
                // not the one passed on to be placed on the page.
                DiagramElement element = ((ItemViewModel)SharedSingleton69.Invoke(Singleton26.Invoke(listBox), InstanceHolder113.Invoke(listBox))).Element.Clone();
                ApplyLayerGeometry(element);
            }
        }
        private void EditDescriptionCmdExecuted(object sender, RoutedEventArgs e)
        {
            // The dialog starts with the current description.
            ProjectDescriptionWindow dialog = new ProjectDescriptionWindow(viewModel.description);
            InstanceHolder024.Invoke(dialog, this);
            bool? result = InstanceHolder097.Invoke(dialog);
        }
        public void SetDescription(string description)
        {
            // History is recorded before the assignment, so it is taken while the previous description
            // is still in place.
            PushHistory(Constants.Get(5116) != 0, Constants.Get(5120) != 0, StringTable.Resolve(17048));
            viewModel.description = description;
        }
        public void lockUnlockLayerDO_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while isBusy is set, and the return happens before the sender is
            // even read.
            if (isBusy)
            {
                return;
            }
            // The layer index is read from the clicked Button and cast to int. Before it indexes
            // Elements, it must be at least a lower bound and below a value taken from Elements,
            // and the page Mode must differ from one excluded value.
            int layerIndex = (int)SingletonHolder47.Invoke((Button)sender);
            if (layerIndex >= Constants.Get(5124))
            {
                if (layerIndex < Heading.Invoke(viewModel.CurrentPage.Elements) && (int)viewModel.CurrentPage.Mode != Constants.Get(5128))
                {
                    // Undo is pushed here with a null label, unlike the nudge and add commands,
                    // which pass a resolved string.
                    PushUndo(Constants.Get(5132) != 0, Constants.Get(5136) != 0, null);
                    DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                    bool wasLocked = element.IsLocked;
                    // The new IsLocked value is worked out from the current one.
                    bool locked = (wasLocked ? 1 : 0) == Constants.Get(5140);
                    // When the layer becomes locked, it is first removed from the page selection,
                    // so a locked layer is not left selected. Unlocking leaves the selection
                    // unchanged.
                    if (locked)
                    {
                        viewModel.CurrentPage.Deselect(layerIndex);
                    }
                    element.IsLocked = locked;
                    // ApplyConfiguration runs after IsLocked is stored, and Rune.Invoke runs last.
                    ApplyConfiguration();
                    Rune.Invoke(drawingCanvas);
                }
            }
        }
        /// <summary>
        /// Same guards as the lock toggle, and layers with IsLocked set are not moved.
        /// </summary>
        public void moveLayerDOUp_Click(object sender, RoutedEventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            int layerIndex = (int)SingletonHolder47.Invoke((Button)sender);
            if (layerIndex >= Constants.Get(5144))
            {
                if (layerIndex < Heading.Invoke(viewModel.CurrentPage.Elements))
                {
                    if ((int)viewModel.CurrentPage.Mode != Constants.Get(5148))
                    {
                        DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                        // IsLocked is the flag the lock button toggles.
                        if (!element.IsLocked)
                        {
                            // Undo is pushed only for an unlocked layer, so a click on a locked
                            // layer leaves no undo entry and changes nothing.
                            PushUndo(Constants.Get(5152) != 0, Constants.Get(5156) != 0, null);
                            // The clicked row's layer is made the selection before the next call,
                            // which is given the same sender and event args.
                            viewModel.CurrentPage.SelectLayer(layerIndex);
                            BrushSlot.Run(this, sender, e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works like moveLayerDOUp_Click with its own constants, and ends in a different call
        /// after the row's layer is selected.
        /// </summary>
        public void moveLayerDODown_Click(object sender, RoutedEventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            int layerIndex = (int)SingletonHolder47.Invoke((Button)sender);
            if (layerIndex >= Constants.Get(5160))
            {
                if (layerIndex < Heading.Invoke(viewModel.CurrentPage.Elements))
                {
                    if ((int)viewModel.CurrentPage.Mode != Constants.Get(5164))
                    {
                        DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                        if (!element.IsLocked)
                        {
                            PushUndo(Constants.Get(5168) != 0, Constants.Get(5172) != 0, null);
                            viewModel.CurrentPage.SelectLayer(layerIndex);
                            SingletonHolder45.Run(this, sender, e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same isBusy, index and Mode guards as the move handlers, then pushes undo,
        /// selects the row's layer and makes a call that is passed the same sender and args.
        /// </summary>
        public void deleteDOLayerDO_Click(object sender, RoutedEventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            int layerIndex = (int)SingletonHolder47.Invoke((Button)sender);
            if (layerIndex >= Constants.Get(5176))
            {
                if (layerIndex < Heading.Invoke(viewModel.CurrentPage.Elements))
                {
                    if ((int)viewModel.CurrentPage.Mode != Constants.Get(5180))
                    {
                        PushUndo(Constants.Get(5184) != 0, Constants.Get(5188) != 0, null);
                        viewModel.CurrentPage.SelectLayer(layerIndex);
                        SingletonHolder402.Run(this, sender, e);
                    }
                }
            }
        }
        private void layersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isBusy)
            {
                return;
            }
            // Logs a message built from a string-table entry and the LayerList index value, then
            // calls UpdateSelection. Neither step runs while isBusy is set.
            Logger.Log(Singleton16.Run(StringTable.Resolve(17105), InstanceHolder113.Invoke(LayerList)));
            UpdateSelection();
        }
    }
}
