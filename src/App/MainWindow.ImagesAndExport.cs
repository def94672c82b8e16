using ColorPickerControl;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App {
    public partial class MainWindow : Window {
        /**
        * Verifies the downloaded setup file, so the user can choose to install the new version
        */
        private void DownloadSetupFileCompleted(object sender, AsyncCompletedEventArgs e) {
            bool downloadError = false;
            try {
                if (!e.Cancelled && e.Error == null) {
                    // Download completed, verify SHA1SUM
                    String setupFilePath = GetSetupFilePath();
                    String actualSHA1SUM = null;
                    // The hash is computed over the whole downloaded file. It is written as
                    // lowercase hex without dashes, so it can be compared to expectedHash as plain
                    // text.
                    using (FileStream stream = File.OpenRead(setupFilePath))
                    {
                        SHA1Managed sha = new SHA1Managed();
                        byte[] checksum = sha.ComputeHash(stream);
                        actualSHA1SUM = BitConverter.ToString(checksum).Replace("-", string.Empty);
                        actualSHA1SUM = actualSHA1SUM.ToLower();
                        CodeFormatter.Log("shasum:" + actualSHA1SUM);
                    }
                    // Install is enabled only when the hashes match exactly. A mismatch, a
                    // cancelled download, a download error or an exception all lead to the error
                    // message below.
                    if (expectedHash.Equals(actualSHA1SUM))
                    {
                        downloadDialog.InstallButton.IsEnabled = true;
                        downloadDialog.StatusLabel.Content = "Downloading Update... Download Completed.";
                    }
                    else {
                        downloadError = true;
                    }
                } else {
                    downloadError = true;
                }
            } catch (Exception ex) {
                downloadError = true;
                CodeFormatter.Log("Exception in DownloadSetupFileCompleted");
                CodeFormatter.Log(ex.ToString());
            }
            if (downloadError) {
                downloadDialog.StatusLabel.Content = "Download Error... Try Again Later.";
            }
        }

        public void NoOperation() {
        }

        /**
        * This runs the setup file (downloaded) and closes the application, so the user can update.
        */
        public void LaunchSetupAndExit() {
            String downloadedSetupFileName = GetSetupFilePath();
            // The setup file is started before the application shuts down. If Process.Start
            // throws, the application stays open. It starts through the shell, which asks for the
            // elevation that an installer needs; a plain process start would refuse it.
            Process.Start(new ProcessStartInfo(downloadedSetupFileName) { UseShellExecute = true });
            System.Windows.Application.Current.Shutdown();
        }
        
        /**
        * Information Section
        */
        private String GetDisplayFileName() {
            if (filePath == null) {
                return "Untitled";
            }
            return System.IO.Path.GetFileName(filePath);
        }

        private void UpdateTitle() {
            // A trailing "*" in the title marks unsaved changes.
            Title = "Ezee Graphic Designer - " + GetDisplayFileName() + (document.HasChanges ? "*" : "");
        }

        /**
        * Working Overlay Section
        */
        public void ShowBusyStatus(String workingOverlayText) {
            // isBusyStatusShown tells any pending delayed hide in ClearBusyStatus to leave the
            // status label alone while this busy state is showing.
            isBusyStatusShown = true;
            LoadingBar.Visibility = System.Windows.Visibility.Visible;
            if (workingOverlayText != null) {
                StatusLabel.Content = workingOverlayText;
                StatusLabel.Visibility = System.Windows.Visibility.Visible;
            } else {
                StatusLabel.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Disabling the main grid blocks all input until ClearBusyStatus turns it back on. The
            // two calls must always come in pairs.
            mainGrid.IsEnabled = false;
        }

        public void ClearBusyStatus(String workingOverlayText) {
            isBusyStatusShown = false;
            mainGrid.IsEnabled = true;
            LoadingBar.Visibility = System.Windows.Visibility.Collapsed;
            if (workingOverlayText != null) {
                StatusLabel.Content = workingOverlayText;
                StatusLabel.Visibility = System.Windows.Visibility.Visible;
            } else {
                StatusLabel.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The status text stays up for about 500 ms and is then hidden. It is not hidden if a
            // new busy state has started in the meantime, which isBusyStatusShown records.
            BackgroundWorker hideStatusWorker = new BackgroundWorker();
            hideStatusWorker.DoWork += delegate (object s, DoWorkEventArgs args) {
                Thread.Sleep(500);
            };
            hideStatusWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args) {
                if (!isBusyStatusShown) {
                    StatusLabel.Visibility = System.Windows.Visibility.Collapsed;
                }
            };
            hideStatusWorker.RunWorkerAsync();
        }
        
        /**
        * Sets custom size
        */
        public void SetCustomSize(Viewport viewport) {
            captureAndReflectAllUndoRedo(true, false, "setCustomSize");
            document.Settings = viewport;
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Save As Section...
        */
        
        /**
         * Renders a horizontal strip of the design, starting at subRectY, to a 96 DPI bitmap.
         */
        private RenderTargetBitmap RenderBitmap(int width, int height, int subRectY, int subRectHeight, BackgroundWorker worker, double progressStart, double progressRange) {
            // Clamps the strip so the last strip of a page stays inside it. Example: with height
            // 1000, subRectY 800 and subRectHeight 300, the bitmap is 200 pixels tall, not 300.
            int realSubRectHeight = subRectHeight;
            if ((subRectY + subRectHeight) > height) {
                realSubRectHeight = height - subRectY;
            }
            DrawingVisual drawingVisual = new DrawingVisual();
            // The page is shifted up by subRectY, so the strip's top edge lands at y = 0 in the
            // bitmap and only rows subRectY to subRectY + realSubRectHeight are captured.
            drawingVisual.Transform = new TranslateTransform(0, -subRectY);
            document.RenderPage(drawingVisual, width, height, true, progressStart, progressRange, worker);
            RenderTargetBitmap renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(width, realSubRectHeight, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(drawingVisual);
            return renderTargetBitmap;
        }

        /**
         * Used to create a bitmap of the design at the specific DPI to save to a file.
         */
        private RenderTargetBitmap RenderBitmap(int width, int height, BackgroundWorker worker) {
            // If less than 96, make a new bitmap rendering directly at this resolution.  If you scale down an image, it will not look good.
            if (document.Settings.Resolution < 96) {
                // Below 96 DPI the bitmap is created at the target DPI and the page is drawn in
                // device-independent units scaled by 96/DPI. Example: at 72 DPI with width 720,
                // the page is drawn 960 units wide, which fills 720 pixels.
                RenderTargetBitmap renderTargetBitmapSave = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, document.Settings.Resolution, document.Settings.Resolution, System.Windows.Media.PixelFormats.Pbgra32);
                DrawingVisual drawingVisual = new DrawingVisual();
                document.RenderPage(drawingVisual, width * (96d / document.Settings.Resolution), height * (96d / document.Settings.Resolution), true, 5, 90, worker);
                renderTargetBitmapSave.Render(drawingVisual);
                return renderTargetBitmapSave;
            }

            // Else, make big image and scale image.
            DrawingVisual drawingVisualBigger = new DrawingVisual();
            // The page is rendered once at full pixel size at 96 DPI. That image is returned as is
            // for 96 DPI, and above 96 DPI it is the source for the scaled copy.
            document.RenderPage(drawingVisualBigger, width, height, true, 5, 90, worker);
            System.Windows.Media.Imaging.RenderTargetBitmap renderTargetBitmapBigger = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmapBigger.Render(drawingVisualBigger);

            // If 96 DPI, just return the 96 DPI image
            if (document.Settings.Resolution == 96) {
                return renderTargetBitmapBigger;
            }

            // Not using extreme DPI, use bigger image to resize down so it's high quality (especially for printing)
            RenderTargetBitmap renderTargetBitmapSmaller = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, document.Settings.Resolution, document.Settings.Resolution, System.Windows.Media.PixelFormats.Pbgra32);
            DrawingVisual drawingVisualSmaller = new DrawingVisual();
            using (DrawingContext dc = drawingVisualSmaller.RenderOpen()) {
                // Scaling by 96/DPI maps the 96 DPI pixel grid onto the target DPI. Example: at
                // 300 DPI the factor is 0.32, so 1000 units are drawn as 320 units, which covers
                // 1000 pixels at 300 DPI.
                dc.PushTransform(new ScaleTransform((96d / document.Settings.Resolution), (96d / document.Settings.Resolution)));
                dc.DrawImage(renderTargetBitmapBigger, new Rect(0, 0, width, height));
            }
            renderTargetBitmapSmaller.Render(drawingVisualSmaller);
            return renderTargetBitmapSmaller;
        }
        
        public BitmapEncoder CreateEncoder(String SelectedSaveAsFileFormat, double jpegQuality, int width, int height, bool preserveMetadata) {
            // Debug timing code
            CodeFormatter.ToggleTiming();
            // Debug timing code
            return EncodeBitmap(RenderBitmap(width, height, null), jpegQuality, SelectedSaveAsFileFormat, preserveMetadata);
        }

        /**
         * Gets the image to save to a file...
         */
        public BitmapEncoder EncodeBitmap(RenderTargetBitmap renderTargetBitmap, double jpegQuality, String SelectedSaveAsFileFormat, bool preserveMetadata) {
            // Encoder that will be used to export final image file
            BitmapEncoder encoder = null;
            // Used to preserve metadata if requested
            BitmapMetadata metadata = null;
            // JPEG
            if (SelectedSaveAsFileFormat.Equals("JPEG (.jpg)")) {
                encoder = new JpegBitmapEncoder();
                // jpegQuality is a fraction from 0 to 1, turned into the encoder's 1 to 100
                // range. Example: 0.755 becomes 75. Anything that rounds down below 1, including 0
                // or a negative value, is raised to 1.
                int qualityLevel = (int)(100 * jpegQuality);
                if (qualityLevel < 1) {
                    qualityLevel = 1;
                }
                ((JpegBitmapEncoder)encoder).QualityLevel = qualityLevel;
                metadata = new BitmapMetadata("jpg");
                metadata.ApplicationName = "Ezee Graphic Designer from www.product-home.example";
                metadata.Title = "Made using Ezee Graphic Designer from www.product-home.example ";
                metadata.Subject = "Made using Ezee Graphic Designer from www.product-home.example ";
                metadata.Comment = "Made using Ezee Graphic Designer from www.product-home.example ";
                List<string> embededKeywords = new List<string> { "Ezee Graphic Designer" };
                metadata.Keywords = new ReadOnlyCollection<string>(embededKeywords);
            }
            // PNG
            else if (SelectedSaveAsFileFormat.Equals("PNG (.png)")) {
                encoder = new PngBitmapEncoder();
                metadata = new BitmapMetadata("png");
            }
            // TIFF
            else if (SelectedSaveAsFileFormat.Equals("TIFF (.tiff)")) {
                encoder = new TiffBitmapEncoder();
                ((TiffBitmapEncoder)encoder).Compression = TiffCompressOption.Default;
                metadata = new BitmapMetadata("tiff");
                metadata.ApplicationName = "Ezee Graphic Designer from www.product-home.example";
                metadata.Title = "Made using Ezee Graphic Designer from www.product-home.example ";
                metadata.Subject = "Made using Ezee Graphic Designer from www.product-home.example ";
                metadata.Comment = "Made using Ezee Graphic Designer from www.product-home.example ";
                List<string> embededKeywords = new List<string> { "Ezee Graphic Designer" };
                metadata.Keywords = new ReadOnlyCollection<string>(embededKeywords);
            }
            // The frame carries one colour context built from Pbgra32, the same pixel format as
            // every rendered bitmap here.
            ColorContext colorContext = new ColorContext(System.Windows.Media.PixelFormats.Pbgra32);
            var colorContexts = new List<ColorContext>();
            colorContexts.Add(colorContext);
            // The metadata is built for each format before this point, and is then dropped here
            // when it isn't wanted, so the frame is created without any metadata.
            if (!preserveMetadata) {
                metadata = null;
            }
            BitmapFrame frame = BitmapFrame.Create(renderTargetBitmap, null, metadata, new ReadOnlyCollection<ColorContext>(colorContexts));
            // encoder is still null if the format string matches none of the three names above, so
            // this line needs one of those exact strings.
            encoder.Frames.Add(frame);
            // Debug timing code
            CodeFormatter.ToggleTiming();
            // Debug timing code
            return encoder;
        }

        /**
        * Used to add images
        */
        public void AddImagesFromPaths(String[] dirsOrFiles) {
            captureAndReflectAllUndoRedo(true, false, "addImagesFromDirectoriesOrFiles");
            ShowBusyStatus("Adding Pictures...");
            BackgroundWorker addImagesWorker = new BackgroundWorker();
            addImagesWorker.WorkerReportsProgress = true;
            addImagesWorker.ProgressChanged += AddImagesWorker_ProgressChanged;
            addImagesWorker.DoWork += delegate (object s, DoWorkEventArgs args) {
                foreach (String dirOrFile in dirsOrFiles) {
                    // Each path is checked for the Directory attribute. A path that doesn't exist
                    // throws inside the worker, and that ends the whole loop.
                    if ((File.GetAttributes(dirOrFile) & FileAttributes.Directory) == FileAttributes.Directory) {
                        // Directory search...
                        string[] dirFiles = Directory.GetFiles(dirOrFile, "*.*", SearchOption.AllDirectories);
                        foreach (String file in dirFiles) {
                            String fileNameUppercase = file.ToUpper();
                            // The match is on the uppercased name, so extensions are matched
                            // without regard to case. The "TIF" test has no dot, so it matches any
                            // name ending in those letters.
                            if (fileNameUppercase.EndsWith(".JPEG") || fileNameUppercase.EndsWith(".JPG") || fileNameUppercase.EndsWith(".PNG") || fileNameUppercase.EndsWith(".BMP") || fileNameUppercase.EndsWith(".TIFF") || fileNameUppercase.EndsWith("TIF") || fileNameUppercase.EndsWith(".GIF")) {
                                // The picture is copied to a temp file and keyed by the MD5 of its
                                // bytes, so adding the same picture twice keeps one entry.
                                String imageId = AddImageFile(file);
                                if (imageId == null) {
                                    continue;
                                }
                                // ImageVersion goes up once for each picture added. The same
                                // value is stored for that picture's preview in the cache, so the
                                // cache entry can be checked against the document version.
                                document.ImageVersion++;
                                // TempFilePaths.Count is sent as the progress value. It is a
                                // running count of pictures, not a percentage, and the progress
                                // handler shows it as a number.
                                addImagesWorker.ReportProgress(document.TempFilePaths.Count);
                                // Create preview image
                                EGDUtil.bitmapImageCacheVersions[imageId] = document.ImageVersion;
                                // The preview is built on the worker thread, at the preview cache
                                // size, while the busy overlay keeps the window disabled.
                                EGDUtil.bitmapImageCache[imageId] = EGDUtil.CreateBitmapImageFromFilePath(file, PREVIEW_IMAGE_CACHING_SIZE);
                            } else {
                                CodeFormatter.Log(file);
                            }
                        }
                    } else {
                        // Individual file...
                        String fileNameUppercase = dirOrFile.ToUpper();
                        if (fileNameUppercase.EndsWith(".JPEG") || fileNameUppercase.EndsWith(".JPG") || fileNameUppercase.EndsWith(".PNG") || fileNameUppercase.EndsWith(".BMP") || fileNameUppercase.EndsWith(".TIFF") || fileNameUppercase.EndsWith("TIF") || fileNameUppercase.EndsWith(".GIF")) {
                            String imageId = AddImageFile(dirOrFile);
                            if (imageId == null) {
                                continue;
                            }
                            document.ImageVersion++;
                            addImagesWorker.ReportProgress(document.TempFilePaths.Count);
                            // Create preview image
                            EGDUtil.bitmapImageCacheVersions[imageId] = document.ImageVersion;
                            EGDUtil.bitmapImageCache[imageId] = EGDUtil.CreateBitmapImageFromFilePath(dirOrFile, PREVIEW_IMAGE_CACHING_SIZE);
                        } else {
                            CodeFormatter.Log(dirOrFile);
                        }
                    }
                }
            };
            // This runs back on the UI thread after the worker finishes. It restores input first,
            // tells the user when the loop ended on an error, then rebuilds the list and redraws
            // the view with the pictures added so far.
            addImagesWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args) {
                ClearBusyStatus(null);
                if (args.Error != null) {
                    CodeFormatter.Log(args.Error.ToString());
                    System.Windows.MessageBox.Show("Some pictures couldn't be added.", "Add Pictures", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                RefreshImageList();
                RefreshView();
                Canvas.InvalidateVisual();
            };
            addImagesWorker.RunWorkerAsync();
        }

        /**
        * Adds one picture file to the project; returns its id, or null when it can't be read
        */
        private String AddImageFile(String path) {
            Dictionary<object, object> saved = DesignProject.SaveImageToTempFile(File.ReadAllBytes(path));
            if (saved == null) {
                return null;
            }
            String imageId = (String)saved["SAVE_IMAGE_FUNC_MD5_KEY"];
            document.AddImage(imageId, (BitmapImage)saved["SAVE_IMAGE_FUNC_ONSCREEN_IMAGE_KEY"], (String)saved["SAVE_IMAGE_FUNC_TEMP_FILEPATH_KEY"], Path.GetFileName(path), File.GetLastWriteTime(path), (Size2D)saved["SAVE_IMAGE_FUNC_ORIGINAL_IMAGE_SIZE_KEY"]);
            return imageId;
        }

        private void AddImagesWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            StatusLabel.Content = "Adding Pictures..." + e.ProgressPercentage;
        }

        public void ShowCorruptFileMessage() {
            System.Windows.MessageBox.Show("This file is corrupt and can't be opened.", "File couldn't be opened", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void OpeningFileAddImagesWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            StatusLabel.Content = "Opening. Adding Pictures..." + e.ProgressPercentage;
        }

        /**
        * Writes the design to a temporary image file for printing
        */
        public String ExportPrintFile(int width, int height) {
            // Debug timing code
            CodeFormatter.ToggleTiming();
            // Debug timing code
            String SelectedSaveAsFileFormat = GetCurrentFileFormatType(filePath);
            // A project file can't be sent to the printer as an image, so JPEG is used instead.
            if (SelectedSaveAsFileFormat.Equals(ProjectFileFormatName)) {
                SelectedSaveAsFileFormat = "JPEG (.jpg)";
            }
            String tempDirectoryForPrintingPath = Path.GetTempPath();
            String fileName = "Ezee-Graphic-Designer-print-this-file";
            Guid guid = Guid.NewGuid();
            // The GUID makes the name unique, so each print job gets its own file in the temp
            // folder and none is overwritten.
            String fullFilePath = tempDirectoryForPrintingPath + fileName + guid.ToString();
            // Append file extension to filename...
            String fileNameExtension = null;
            if (SelectedSaveAsFileFormat.Equals("JPEG (.jpg)")) {
                fileNameExtension = ".jpg";
            } else if (SelectedSaveAsFileFormat.Equals("PNG (.png)")) {
                fileNameExtension = ".png";
            } else if (SelectedSaveAsFileFormat.Equals("TIFF (.tiff)")) {
                fileNameExtension = ".tiff";
            }
            fullFilePath += fileNameExtension;
            FileStream stream = null;
            bool success = false;
            try {
                // A quality of 1 gives the JPEG quality level 100. Metadata is left out of print
                // files.
                BitmapEncoder encoder = CreateEncoder(SelectedSaveAsFileFormat, 1, width, height, false);
                stream = new FileStream(fullFilePath, FileMode.Create);
                encoder.Save(stream);
                success = true;
            } catch (Exception) {
                success = false;
            } finally {
                // The stream is closed in every case, so a failed save doesn't leave the temp file
                // locked.
                if (stream != null) {
                    stream.Close();
                }
            }
            // Debug timing code
            CodeFormatter.ToggleTiming();
            // Debug timing code
            if (success) {
                return fullFilePath;
            }
            return null;
        }
        
        /**
        * Used to refresh image list & preview
        */
        private void RefreshImageList() {
            // Item i is the picture ImageIds[i], shown by its preview and file name.
            ImageBrowser.Items.Clear();
            foreach (String imageId in document.ImageIds) {
                StackPanel item = new StackPanel();
                BitmapImage preview;
                if (!EGDUtil.bitmapImageCache.TryGetValue(imageId, out preview)) {
                    preview = document.OnScreenImages[imageId];
                }
                item.Children.Add(new Image { Source = preview, Height = 80 });
                item.Children.Add(new TextBlock { Text = document.ImageFileNames[imageId] });
                ImageBrowser.Items.Add(item);
            }
        }
        
        /**
         * imageBrowser - add dropped files or folders (drag and drop) action
         */
        void imageBrowser_Drop(object sender, System.Windows.DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
                // An empty or missing drop list is ignored, so no undo step or busy state is
                // started for it.
                if (paths != null && paths.Length > 0) {
                    AddImagesFromPaths(paths);
                }
            }
        }

        /**
        * Used to add images button XAML action
        */
        private void addImagesAction(Object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            OpenFileDialog openPictureDialog = new OpenFileDialog();
            openPictureDialog.Filter = "Image Files (.jpeg, .jpg, .png, .bmp, .tiff, .gif)|*.jpeg;*.jpg;*.png;*.bmp;*.tiff;*.tif;*.gif";
            openPictureDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            openPictureDialog.Title = "Select Photos";
            openPictureDialog.CheckFileExists = true;
            openPictureDialog.CheckPathExists = true;
            openPictureDialog.DereferenceLinks = true;
            openPictureDialog.Multiselect = true;
            openPictureDialog.ValidateNames = true;
            bool? result = openPictureDialog.ShowDialog();
            if (result == true && openPictureDialog.FileNames.Length > 0) {
                AddImagesFromPaths(openPictureDialog.FileNames);
            }
        }

        /**
        * Key Down Delete = Delete selected images from the list
        */
        private void imageBrowser_KeyDown(object sender, KeyEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (e.Key == Key.Delete) {
                deleteImagesAction(null, null);
                e.Handled = true;
            }
        }

        /**
        * Replaces the current project and refreshes the view
        */
        private void LoadDocument(DesignProject project) {
            document = project;
            RefreshImageList();
            RefreshView();
            Canvas.InvalidateVisual();
        }

        /**
        * Replaces the current page with the given page
        */
        private void ReplaceCurrentPage(DrawingSheet sheet) {
            if (document.CurrentPage != null) {
                // The current page is replaced in place at PageIndex. Nothing changes when there
                // is no current page.
                document.Pages[document.PageIndex] = sheet;
                RefreshImageList();
                RefreshView();
                Canvas.InvalidateVisual();
            }
        }

        /**
        * Changes the transparency of the background for the current page with undo and redo
        */
        private void changeBackgroundIsTransparentAction(Object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            // The undo state is saved before the mode is changed, so undo goes back to the earlier
            // mode.
            captureAndReflectAllUndoRedo(true, false, "changeBackgroundIsTransparentAction");
            if (TransparentBackgroundBox.IsChecked == true) {
                document.CurrentPage.Mode = ViewMode.Single;
            } else {
                document.CurrentPage.Mode = ViewMode.Double;
            }
            RefreshView();
            Canvas.InvalidateVisual();
        }
        
        /**
        * Changes the color of the selected grid on the current page with undo and redo
        */
        private void gridColorPickerClickedAction(Object sender, RoutedEventArgs e) {
            if (isInputLocked) {
                return;
            }
            if (document.CurrentPage.SelectedShape != null) {
                // Only a shape of kind Overlay is treated as a GridLayout, and the casts below
                // depend on that check.
                if (document.CurrentPage.SelectedShape.Kind == BlendMode.Overlay) {
                    ColorPickerDialog picker = new ColorPickerDialog();
                    if (((GridLayout)document.CurrentPage.SelectedShape).SelectedCell.BackgroundColor != null) {
                        picker.StartingColor = ((GridLayout)document.CurrentPage.SelectedShape).SelectedCell.BackgroundColor.MediaColor;
                    } else {
                        // When the selected cell has no colour yet, the picker opens at opaque
                        // red.
                        picker.StartingColor = (new NormalizedColor(1, 0, 0, 1)).MediaColor;
                    }
                    picker.Owner = this;
                    bool? resultPickGrid = picker.ShowDialog();
                    if (resultPickGrid == true) {
                        // The undo state is saved only after the user confirms a colour, so
                        // cancelling the picker leaves no undo step.
                        captureAndReflectAllUndoRedo(true, false, "gridColorPickerClickedAction");
                        System.Windows.Media.Color clr = picker.SelectedColor;
                        ((GridLayout)document.CurrentPage.SelectedShape).SelectedCell.BackgroundColor = new NormalizedColor((clr.R / 255.0), (clr.G / 255.0), (clr.B / 255.0), 1.0);
                        ((GridLayout)document.CurrentPage.SelectedShape).SelectedCell.Image = new PictureSettings();
                        ColorSwatch.Fill = new System.Windows.Media.SolidColorBrush(clr);
                        RefreshView();
                        Canvas.InvalidateVisual();
                    }
                }
            }
        }
        
        /**
        * Fits the page's aspect ratio inside the given rect, centered.
        */
        public Rect FitToAspect(Rect area) {
            double realWidth = document.Settings.Width;
            double realHeight = document.Settings.Height;
            Point topLeft;
            Size size;
            // Compares the height-to-width ratio of the page with that of the rect. A relatively
            // wider page fills the rect's width and is centred vertically; otherwise it fills the
            // height and is centred horizontally. Example: an 800×600 page in a 400×400 rect gives
            // 0.75 < 1, so the size is 400×300 at (0, 50).
            if ((realHeight / realWidth) < (area.Height / area.Width)) {
                size = new Size(area.Width, ((area.Width / realWidth) * realHeight));
                topLeft = new Point(0.0, (area.Height - size.Height) / 2.0);
            } else {
                size = new Size(area.Height / realHeight * realWidth, area.Height);
                topLeft = new Point((area.Width - size.Width) / 2.0, 0.0);
            }
            return new Rect(topLeft.X, topLeft.Y, size.Width, size.Height);
        }
    }
}
