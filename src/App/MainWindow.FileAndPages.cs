using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App {
    public partial class MainWindow : Window {
        /**
        * File Section
        */

        // The format name of a project file, as GetCurrentFileFormatType gives it and
        // ExportPrintFile compares it.
        private const String ProjectFileFormatName = "Project File (" + App2.ProjectFileExtension + ")";

        /**
        * Shows a new empty project, after the same question about unsaved changes that closing asks
        */
        private void NewCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (!ConfirmDiscardChanges()) {
                return;
            }
            LoadDocument(new DesignProject());
            ClearUndoHistory();
            filePath = null;
            UpdateTitle();
        }

        /**
        * Opens a project file chosen in a dialog
        */
        private void OpenCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (!ConfirmDiscardChanges()) {
                return;
            }
            OpenFileDialog openProjectDialog = new OpenFileDialog();
            openProjectDialog.Filter = ProjectFileFormatName + "|*" + App2.ProjectFileExtension;
            openProjectDialog.Title = "Open Project";
            openProjectDialog.CheckFileExists = true;
            openProjectDialog.CheckPathExists = true;
            bool? result = openProjectDialog.ShowDialog();
            if (result != true) {
                return;
            }
            // ReadProjectFile fills the project it is called on, so the file is read into a new
            // project, and the shown one is replaced only when the read succeeds.
            DesignProject project = new DesignProject();
            Dictionary<string, string> errorMessage = null;
            try {
                errorMessage = project.ReadProjectFile(File.ReadAllBytes(openProjectDialog.FileName));
            } catch (Exception ex) {
                CodeFormatter.Log(ex.ToString());
                ShowCorruptFileMessage();
                return;
            }
            if (errorMessage != null) {
                MessageBox.Show(
                     errorMessage["PROJECT_FILE_ERROR_MESSAGE_KEY"],
                     errorMessage["PROJECT_FILE_ERROR_TITLE_KEY"],
                     MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            LoadDocument(project);
            ClearUndoHistory();
            filePath = openProjectDialog.FileName;
            UpdateTitle();
        }

        /**
        * Saves the project to its file, or asks for one (Save As) when it has none yet. Also called
        * as SaveCmdExecuted(null, null) by the question about unsaved changes.
        */
        private void SaveCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (filePath == null) {
                SaveAsCmdExecuted(sender, e);
                return;
            }
            SaveProjectFile(filePath);
        }

        private void SaveAsCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            SaveFileDialog saveProjectDialog = new SaveFileDialog();
            saveProjectDialog.Filter = ProjectFileFormatName + "|*" + App2.ProjectFileExtension;
            saveProjectDialog.DefaultExt = App2.ProjectFileExtension;
            saveProjectDialog.AddExtension = true;
            saveProjectDialog.Title = "Save Project";
            saveProjectDialog.FileName = GetDisplayFileName();
            bool? result = saveProjectDialog.ShowDialog();
            if (result == true) {
                SaveProjectFile(saveProjectDialog.FileName);
            }
        }

        /**
        * Writes the project to the path. Only a written file clears HasChanges, so a failed save
        * keeps the project marked as changed.
        */
        private void SaveProjectFile(String path) {
            try {
                File.WriteAllBytes(path, document.WriteProjectFile());
            } catch (Exception ex) {
                CodeFormatter.Log(ex.ToString());
                MessageBox.Show("The project couldn't be saved to " + path + ".", "File couldn't be saved", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            filePath = path;
            document.HasChanges = false;
            UpdateTitle();
        }

        /**
        * Gives the format name that ExportPrintFile, CreateEncoder and EncodeBitmap compare with,
        * from the extension of the path. Any other path, or none, is a project file.
        */
        private String GetCurrentFileFormatType(String path) {
            String extension = Path.GetExtension(path ?? "").ToLowerInvariant();
            if (extension.Equals(".jpg") || extension.Equals(".jpeg")) {
                return "JPEG (.jpg)";
            } else if (extension.Equals(".png")) {
                return "PNG (.png)";
            } else if (extension.Equals(".tif") || extension.Equals(".tiff")) {
                return "TIFF (.tiff)";
            }
            return ProjectFileFormatName;
        }

        /**
        * Exports the current page as a JPEG, PNG or TIFF file at the page's pixel size and resolution
        */
        private void ExportAsCmdExecuted(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            // The filter order matches exportFormats, so FilterIndex - 1 gives the chosen format.
            String[] exportFormats = { "JPEG (.jpg)", "PNG (.png)", "TIFF (.tiff)" };
            SaveFileDialog exportDialog = new SaveFileDialog();
            exportDialog.Filter = "JPEG (.jpg)|*.jpg|PNG (.png)|*.png|TIFF (.tiff)|*.tiff";
            exportDialog.AddExtension = true;
            exportDialog.Title = "Export As";
            bool? result = exportDialog.ShowDialog();
            if (result != true) {
                return;
            }
            String exportPath = exportDialog.FileName;
            // The format follows the extension of the name; a name with none of the three image
            // extensions is written in the type chosen in the dialog.
            String exportFormat = GetCurrentFileFormatType(exportPath);
            if (exportFormat.Equals(ProjectFileFormatName)) {
                exportFormat = exportFormats[exportDialog.FilterIndex - 1];
            }
            double jpegQuality = 1;
            if (exportFormat.Equals("JPEG (.jpg)")) {
                CompressionQualityWindow qualityDialog = new CompressionQualityWindow();
                qualityDialog.Owner = this;
                if (qualityDialog.ShowDialog() != true) {
                    return;
                }
                jpegQuality = qualityDialog.CompressionQuality;
            }
            int width = document.Settings.PixelWidth;
            int height = document.Settings.PixelHeight;
            ShowBusyStatus("Exporting...");
            BackgroundWorker exportWorker = new BackgroundWorker();
            exportWorker.DoWork += delegate (object s, DoWorkEventArgs args) {
                BitmapEncoder encoder = EncodeBitmap(RenderBitmap(width, height, exportWorker), jpegQuality, exportFormat, true);
                using (FileStream stream = new FileStream(exportPath, FileMode.Create)) {
                    encoder.Save(stream);
                }
            };
            exportWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args) {
                if (args.Error != null) {
                    CodeFormatter.Log(args.Error.ToString());
                    ClearBusyStatus(null);
                    MessageBox.Show("The page couldn't be exported to " + exportPath + ".", "File couldn't be saved", MessageBoxButton.OK, MessageBoxImage.Error);
                } else {
                    ClearBusyStatus("Exported.");
                }
            };
            exportWorker.RunWorkerAsync();
        }

        /**
        * Prints the current page through the print dialog, from the file that ExportPrintFile writes
        */
        private void PrintCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true) {
                return;
            }
            String printFilePath = ExportPrintFile(document.Settings.PixelWidth, document.Settings.PixelHeight);
            BitmapImage printImage = null;
            if (printFilePath != null) {
                printImage = CodeFormatter.LoadBitmap(printFilePath, true, -1);
            }
            if (printImage == null) {
                MessageBox.Show("The page couldn't be printed.", "Print", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The page keeps its aspect ratio and is centred in the printable area.
            Rect printRect = FitToAspect(new Rect(0, 0, printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
            DrawingVisual printVisual = new DrawingVisual();
            using (DrawingContext dc = printVisual.RenderOpen()) {
                dc.DrawImage(printImage, printRect);
            }
            printDialog.PrintVisual(printVisual, GetDisplayFileName());
        }

        private void PrintCmdExecutedFromToolbar(object sender, RoutedEventArgs e) {
            // No command arguments are forwarded from the toolbar.
            PrintCmdExecuted(sender, null);
        }

        /**
        * Closes the window; Window_Closing asks about unsaved changes
        */
        private void CloseCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            Close();
        }

        /**
        * Opens the project description dialog, which calls back SetProjectDescription
        */
        private void EditDescriptionCmdExecuted(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            ProjectDescriptionWindow descriptionDialog = new ProjectDescriptionWindow(document.Description);
            descriptionDialog.Owner = this;
            descriptionDialog.ShowDialog();
        }

        public void SetProjectDescription(String description) {
            // The undo state is saved before the description is changed, so undo goes back to the
            // earlier description.
            captureAndReflectAllUndoRedo(true, false, "setProjectDescription");
            document.Description = description;
        }

        /**
        * Opens the page size dialog, whose Set button calls back SetCustomSize
        */
        private void openSizePanelAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            CustomSizeWindow sizeDialog = new CustomSizeWindow(document.Settings);
            sizeDialog.Owner = this;
            sizeDialog.ShowDialog();
        }

        /**
        * Pages Section. The undo state taken before each change also marks the project changed
        * and updates the title.
        */

        /**
        * Opens the page menu (add, duplicate, delete, move earlier, move later) at the page button
        */
        private void showPageMenuAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            newButton.ContextMenu.PlacementTarget = newButton;
            newButton.ContextMenu.IsOpen = true;
        }

        /**
        * Adds a new empty page after the current page; the new page becomes current
        */
        private void addNewEmptyPageAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "addNewEmptyPageAction");
            InsertPageAfterCurrent(new DrawingSheet());
        }

        /**
        * Adds a copy of the current page after it; the copy becomes current
        */
        private void duplicateCurrentPageAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "duplicateCurrentPageAction");
            InsertPageAfterCurrent(document.CurrentPage.Clone());
        }

        /**
        * Puts the page after the current page and makes it current
        */
        private void InsertPageAfterCurrent(DrawingSheet page) {
            document.Pages.Insert(document.PageIndex + 1, page);
            document.PageIndex += 1;
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Removes the current page. The last page of a project is kept. The page after the removed
        * one becomes current, or the one before it when the last page was removed.
        */
        private void deleteCurrentPageAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.Pages.Count <= 1) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "deleteCurrentPageAction");
            document.Pages.RemoveAt(document.PageIndex);
            if (document.PageIndex >= document.Pages.Count) {
                document.PageIndex = document.Pages.Count - 1;
            }
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Moves the current page one place earlier; nothing happens on the first page
        */
        private void lowerCurrentPageNumberAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.PageIndex <= 0) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "lowerCurrentPageNumberAction");
            MoveCurrentPage(document.PageIndex - 1);
        }

        /**
        * Moves the current page one place later; nothing happens on the last page
        */
        private void increaseCurrentPageNumberAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.PageIndex >= document.Pages.Count - 1) {
                return;
            }
            captureAndReflectAllUndoRedo(true, false, "increaseCurrentPageNumberAction");
            MoveCurrentPage(document.PageIndex + 1);
        }

        /**
        * Moves the current page to the index; it stays the current page
        */
        private void MoveCurrentPage(int index) {
            DrawingSheet page = document.CurrentPage;
            document.Pages.RemoveAt(document.PageIndex);
            document.Pages.Insert(index, page);
            document.PageIndex = index;
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Shows the previous page; nothing happens on the first page. Turning pages changes no
        * content, so it takes no undo state and doesn't mark the project changed.
        */
        private void selectPreviousPageAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.PageIndex <= 0) {
                return;
            }
            document.PageIndex -= 1;
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Shows the next page; nothing happens on the last page
        */
        private void selectNextPageAction(object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.PageIndex >= document.Pages.Count - 1) {
                return;
            }
            document.PageIndex += 1;
            RefreshView();
            Canvas.InvalidateVisual();
        }
    }
}
