using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace App {
    public partial class MainWindow : Window {
        // Longer side, in pixels, of the previews made for the picture list.
        private const int PREVIEW_IMAGE_CACHING_SIZE = 256;
        // The undo snapshot taken when a canvas gesture starts, kept only if the gesture changes
        // the page.
        private AnalysisResult pendingGestureSnapshot;
        private bool gestureChangedPage;

        internal DesignProject Document {
            get { return document; }
        }

        // Canvas drags snap to the page guides while this is set.
        internal bool IsSnapping {
            get { return isSnapping; }
        }

        /**
        * Window loaded: input unlocks and the automatic update check runs (at most every 20 hours)
        */
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            isLoaded = true;
            RefreshView();
            Canvas.InvalidateVisual();
            StartUpdateCheck(false);
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            if (!ConfirmDiscardChanges()) {
                e.Cancel = true;
            }
        }

        /**
        * Windows log-off or shutdown asks about unsaved changes like closing does
        */
        public void HandleSessionEnding(SessionEndingCancelEventArgs e) {
            if (!ConfirmDiscardChanges()) {
                e.Cancel = true;
            }
        }

        /**
        * Asks to save unsaved changes. False when the user cancels or the save did not happen.
        */
        private bool ConfirmDiscardChanges() {
            if (!document.HasChanges) {
                return true;
            }
            MessageBoxResult answer = MessageBox.Show("Do you want to save the changes to " + GetDisplayFileName() + "?", "Save", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (answer == MessageBoxResult.Cancel) {
                return false;
            }
            if (answer == MessageBoxResult.Yes) {
                SaveCmdExecuted(null, null);
                return !document.HasChanges;
            }
            return true;
        }

        /**
        * Undo snapshot taken before a change: a copy of the whole project, of the current page, or
        * both. The redo list is cleared, since the change starts a new branch.
        */
        private void captureAndReflectAllUndoRedo(bool storeProject, bool storePage, string actionName) {
            CodeFormatter.Log("Undo point: " + actionName);
            undoHistory.Add(CreateSnapshot(storeProject, storePage));
            redoHistory.Clear();
            document.HasChanges = true;
            UpdateTitle();
            UpdateUndoItems();
        }

        private AnalysisResult CreateSnapshot(bool storeProject, bool storePage) {
            AnalysisResult snapshot = new AnalysisResult();
            if (storeProject) {
                snapshot.Project = CopyProject(document);
            }
            if (storePage) {
                snapshot.Page = document.CurrentPage.Clone();
            }
            return snapshot;
        }

        private static DesignProject CopyProject(DesignProject source) {
            DesignProject copy = source.Clone();
            copy.PageIndex = source.PageIndex;
            copy.HasChanges = source.HasChanges;
            copy.ImageVersion = source.ImageVersion;
            return copy;
        }

        /**
        * Restores the last snapshot of one list after saving the current state, of the same kind,
        * to the other
        */
        private void RestoreSnapshot(List<AnalysisResult> from, List<AnalysisResult> to) {
            AnalysisResult snapshot = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            to.Add(CreateSnapshot(snapshot.Project != null, snapshot.Page != null));
            if (snapshot.Project != null) {
                LoadDocument(snapshot.Project);
            } else {
                ReplaceCurrentPage(snapshot.Page);
            }
            document.HasChanges = true;
            UpdateTitle();
        }

        /**
        * Another project was loaded: the steps of the one before can't be undone in it
        */
        private void ClearUndoHistory() {
            undoHistory.Clear();
            redoHistory.Clear();
            RefreshView();
        }

        private void UndoCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked || undoHistory.Count == 0) {
                return;
            }
            RestoreSnapshot(undoHistory, redoHistory);
        }

        private void RedoCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked || redoHistory.Count == 0) {
                return;
            }
            RestoreSnapshot(redoHistory, undoHistory);
        }

        /**
        * Canvas gestures: the snapshot is taken on press and kept once a drag changes the page
        */
        internal bool BeginCanvasGesture() {
            if (isInputLocked) {
                return false;
            }
            pendingGestureSnapshot = CreateSnapshot(true, false);
            gestureChangedPage = false;
            return true;
        }

        internal void MarkCanvasChanged() {
            gestureChangedPage = true;
        }

        internal void EndCanvasGesture() {
            if (gestureChangedPage && pendingGestureSnapshot != null) {
                undoHistory.Add(pendingGestureSnapshot);
                redoHistory.Clear();
                document.HasChanges = true;
                UpdateTitle();
            }
            pendingGestureSnapshot = null;
        }

        /**
        * Page number and count; page buttons, page menu items and undo/redo items that can do
        * nothing are disabled
        */
        private void UpdatePageControls() {
            int count = document.Pages.Count;
            statusLabel.Content = "Page " + (document.PageIndex + 1);
            progressLabel.Content = "of " + count;
            cancelButton.IsEnabled = document.PageIndex > 0;
            closeButton.IsEnabled = document.PageIndex < count - 1;
            exportMenuItem.IsEnabled = document.PageIndex > 0;
            checkUpdatesMenuItem.IsEnabled = document.PageIndex < count - 1;
            saveAsMenuItem.IsEnabled = count > 1;
            UpdateUndoItems();
        }

        /**
        * The Undo and Redo menu items are enabled while their list has a step
        */
        private void UpdateUndoItems() {
            fileMenuItem.IsEnabled = undoHistory.Count > 0;
            viewMenuItem.IsEnabled = redoHistory.Count > 0;
        }

        /**
        * The option panels show the values of the selected element and of the page
        */
        private void UpdateOptionPanels() {
            DrawingSheet page = document.CurrentPage;
            DrawingObject selected = page.SelectedShape;
            ShowShapeSettings(GetSelectedStyle());
            if (selected != null) {
                OpacitySlider.Value = selected.Opacity;
                if (selected.Kind == BlendMode.Screen) {
                    ShowTextSettings((TextBlockElement)selected);
                }
                if (selected.Kind == BlendMode.Overlay) {
                    GridLayout grid = (GridLayout)selected;
                    shadowSlider.Value = grid.spacing;
                    ColorSwatch.Fill = grid.SelectedCell.BackgroundColor != null ? new SolidColorBrush(grid.SelectedCell.BackgroundColor.MediaColor) : null;
                }
            }
            TransparentBackgroundBox.IsChecked = page.Mode == ViewMode.Single;
            primaryColorSwatch.Fill = new SolidColorBrush(page.BackgroundColor.MediaColor);
            blurSlider.Value = page.BackgroundOpacity;
            ArrangeComboBox.SelectedIndex = 0;
        }
        /**
        * The selected pictures leave the project, and every page that used them
        */
        private void deleteImagesAction(object sender, RoutedEventArgs e) {
            if (isInputLocked || ImageBrowser.SelectedItems.Count == 0) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "deleteImagesAction");
            List<int> indices = new List<int>();
            foreach (object item in ImageBrowser.SelectedItems) {
                indices.Add(ImageBrowser.Items.IndexOf(item));
            }
            indices.Sort();
            for (int i = indices.Count - 1; i >= 0; i--) {
                document.RemoveImage(indices[i]);
            }
            // RemoveImage also deletes the picture objects that showed them, so a selection may
            // point past the end of its page's list.
            document.ClearSelections();
            RefreshImageList();
            RefreshView();
            Canvas.InvalidateVisual();
        }
    }
}
