using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Threading;
using System.Drawing.Printing;
using System.Management;
using Xceed.Wpf.Toolkit;

namespace Layout
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public void Undo()
        {
            if (undoStates.Count > 0)
            {
                // Takes the newest entry from undoStates and saves the current state into
                // redoStates before applying it, so Redo can step back to the state being
                // left.
                LoadContext lastState = undoStates[undoStates.Count - 1];
                undoStates.RemoveAt(undoStates.Count - 1);
                // The captured state is of the same kind as the one being restored (options or
                // handler), so stepping back restores the matching piece.
                LoadContext currentState = CaptureState(lastState.Options != null, lastState.Handler != null);
                redoStates.Add(currentState);

                if (lastState.Options != null)
                {
                    SetProject(lastState.Options);
                }
                else if (lastState.Handler != null)
                {
                    OnSelectionChanged(lastState.Handler);
                }

                viewModel.hasChanges = false;

                ShowInfoMessage();

                Logger.Log(ResourceStrings.Resolve(13667) + undoStates.Count);
                Logger.Log(ResourceStrings.Resolve(13728) + redoStates.Count);
            }
            else
            {
                // When there is nothing to step to, the beep is the only feedback, but the menu
                // state is still refreshed below.
                SystemSounds.Beep.Play();
            }
            UpdateMenuItems();
        }

        public void Redo()
        {
            if (redoStates.Count > 0)
            {
                // This mirrors Undo with the two lists swapped. Each step moves exactly one
                // entry from one list to the other, so the combined count stays the same.
                LoadContext lastState = redoStates[redoStates.Count - 1];
                redoStates.RemoveAt(redoStates.Count - 1);
                LoadContext currentState = CaptureState(lastState.Options != null, lastState.Handler != null);
                undoStates.Add(currentState);

                if (lastState.Options != null)
                {
                    SetProject(lastState.Options);
                }
                else if (lastState.Handler != null)
                {
                    OnSelectionChanged(lastState.Handler);
                }

                viewModel.hasChanges = false;

                ShowInfoMessage();

                Logger.Log(ResourceStrings.Resolve(13789) + undoStates.Count);
                Logger.Log(ResourceStrings.Resolve(13850) + redoStates.Count);
            }
            else
            {
                SystemSounds.Beep.Play();
            }
            UpdateMenuItems();
        }

        public void UpdateMenuItems()
        {
            // Each menu item is enabled only while its list has an entry to step to.
            fileMenuItem.IsEnabled = (undoStates.Count > 0);
            editMenuItem.IsEnabled = (redoStates.Count > 0);
        }

        private void showPicturesTabAction(object sender, RoutedEventArgs e)
        {
            mainTabs.SelectedIndex = 0;
        }

        private void showGridsTabAction(object sender, RoutedEventArgs e)
        {
            mainTabs.SelectedIndex = 1;
        }

        private void showShapesTabAction(object sender, RoutedEventArgs e)
        {
            mainTabs.SelectedIndex = 2;
        }

        private void showPictureFramesTabViewAction(object sender, RoutedEventArgs e)
        {
            // The frames tab is at index 4 and the text tab at 3, following the tab order in the
            // control rather than the order of these handlers.
            mainTabs.SelectedIndex = 4;
        }

        private void showAddTextTabAction(object sender, RoutedEventArgs e)
        {
            mainTabs.SelectedIndex = 3;
        }

        /// <summary>
        /// The payload is split on '!' and only the odd-numbered fields are trimmed. Field 2 is
        /// read as the item type and field 4 as the browser index, so a payload with fewer than
        /// five fields is ignored.
        /// </summary>
        private void onScreenDrawingView_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                string imageFile = (string)e.Data.GetData(DataFormats.StringFormat);
                if (imageFile != null)
                {
                    if (imageFile.Length > 5)
                    {
                        Logger.Log(imageFile);

                        string input = imageFile;
                        char[] delimiters = new char[] { '!' };
                        string[] result = input.Split(delimiters);

                        for (int i = 1; i < result.Length; i += 2)
                        {
                            result[i] = result[i].Trim();
                        }

                        // If either number fails to parse, the exception is caught and nothing is
                        // drawn.
                        if (result.Length >= 5)
                        {
                            Alignment imageTypeTag = Alignment.Picture;
                            int index = -1;
                            try
                            {
                                // The cast to Alignment is not range-checked, so a number outside
                                // the known types matches no branch in DrawItem.
                                index = int.Parse(result[2]);
                                imageTypeTag = (Alignment)index;
                                index = int.Parse(result[4]);
                                Point pointDropped = e.GetPosition(drawingCanvas);
                                Logger.Log(ResourceStrings.Resolve(13911) + pointDropped.X + ResourceStrings.Resolve(13942) + pointDropped.Y);
                                DrawItem(imageTypeTag, index, pointDropped);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
        }

        //start implementing drag-n-drop

        private void imageBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ListBox data = (ListBox)sender;
                    if (data != null)
                    {
                        if (data.SelectedIndex != -1)
                        {
                            // The payload is the type number, a resolved separator and the
                            // selected index, which the drop handler splits apart again.
                            DragDrop.DoDragDrop(data, (int)Alignment.Picture + ResourceStrings.Resolve(13975) + data.SelectedIndex, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        private void gridsBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ListBox data = (ListBox)sender;
                    if (data != null)
                    {
                        if (data.SelectedIndex != -1)
                        {
                            DragDrop.DoDragDrop(data, (int)Alignment.Grid + ResourceStrings.Resolve(13975) + data.SelectedIndex, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        private void shapesBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ListBox data = (ListBox)sender;
                    if (data != null)
                    {
                        if (data.SelectedIndex != -1)
                        {
                            DragDrop.DoDragDrop(data, (int)Alignment.Shape + ResourceStrings.Resolve(13975) + data.SelectedIndex, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        private void imageFramesBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ListBox data = (ListBox)sender;
                    if (data != null)
                    {
                        if (data.SelectedIndex != -1)
                        {
                            DragDrop.DoDragDrop(data, (int)Alignment.Frame + ResourceStrings.Resolve(13975) + data.SelectedIndex, DragDropEffects.Move);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Converts a point on the canvas into a position relative to the given viewport.
        /// </summary>
        /// <param name="pointDropped">point on canvas</param>
        /// <param name="rect_To_Fit_This">The viewport rectangle</param>
        /// <returns>position within the viewport</returns>
        private Point2 ComputeOffset(Point pointDropped, Rect rect_To_Fit_This)
        {
            // X is measured from the viewport's left edge, and Y is the height minus the distance
            // from the top. For example, with a rect at (10,20) and height 100, the point (30,50)
            // gives (20, 70).
            return new Point2(pointDropped.X - rect_To_Fit_This.X, rect_To_Fit_This.Height - (pointDropped.Y - rect_To_Fit_This.Y));
        }

        /// <summary>
        /// Add image at the drop position with default scale
        /// </summary>
        /// <param name="imageTypeTag">Type of image</param>
        /// <param name="index">Index of the image</param>
        /// <param name="pointDropped">Drop position</param>
        private void DrawItem(Alignment imageTypeTag, int index, Point pointDropped)
        {
            // The undo state is recorded before anything changes, so the drop can be reverted as
            // one step.
            RecordUndoState(ValueTable.Get(3536) != 0, ValueTable.Get(3540) != 0, ResourceStrings.Resolve(13978));
            Rect visibleRect = ComputeViewport(new Rect(0, 0, drawingCanvas.ActualWidth, drawingCanvas.ActualHeight));
            Point2 position = ComputeOffset(pointDropped, visibleRect);
            if (imageTypeTag == Alignment.Picture)
            {
                // The index comes straight from the drag payload and must be valid for imageIds.
                viewModel.DrawImage(viewModel.imageIds[index], position, visibleRect.Width, visibleRect.Height);
            }
            else if (imageTypeTag == Alignment.Grid)
            {
                DiagramElement group = ((ItemViewModel)deviceList.Items.GetItemAt(index)).groupData;
                // A clone is drawn so the browser's template stays unchanged and repeated drops
                // produce independent items.
                DiagramElement groupClone = group.Clone();
                viewModel.DrawElement(groupClone, position, visibleRect.Width, visibleRect.Height);
            }
            else if (imageTypeTag == Alignment.Shape)
            {
                DiagramElement group = ((ItemViewModel)channelList.Items.GetItemAt(index)).groupData;
                DiagramElement groupClone = group.Clone();
                viewModel.DrawElement(groupClone, position, visibleRect.Width, visibleRect.Height);
                // This assumes shape entries are CornerHandle instances. A path longer than 50000
                // characters or svg longer than 5000 switches the view to the pictures tab.
                if (((CornerHandle)groupClone).Strategy.vectorPath.Length > 50000 || ((CornerHandle)groupClone).Strategy.svg.Length > 5000)
                {
                    showPicturesTabAction(null, null);
                }
            }
            else if (imageTypeTag == Alignment.Frame)
            {
                DiagramElement group = ((ItemViewModel)settingsList.Items.GetItemAt(index)).groupData;
                DiagramElement groupClone = group.Clone();
                viewModel.DrawElement(groupClone, position, visibleRect.Width, visibleRect.Height);
                // This assumes frame entries are ShapeLayer instances, with the same size
                // thresholds as shapes.
                if (((ShapeLayer)groupClone).Style.pngMask.Length > 50000 || ((ShapeLayer)groupClone).Style.svg.Length > 5000)
                {
                    showPicturesTabAction(null, null);
                }
            }

            drawingCanvas.InvalidateVisual();

            ApplyConfiguration();

            // Focus returns to the canvas so keyboard input goes to the new item rather than the
            // browser the drag started from.
            drawingCanvas.Focus();
        }

        //end implementing drag-n-drop

        private void PrintCmdExecutedFromToolbar(object sender, RoutedEventArgs e)
        {
            // No command arguments are forwarded from the toolbar.
            PrintCmdExecuted(sender, null);
        }
    }
}
