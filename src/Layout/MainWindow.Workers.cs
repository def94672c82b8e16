/*
 * Background-worker handlers that load design files into the view model, save the view model to
 * disk and export the current page as an image or SVG. Each DoWork method runs on a worker object
 * whose fields are set beforehand. Save and export pass their outcome back through a string-keyed
 * dictionary in e.Result, which the matching completion handler reads on the UI thread. Those
 * handlers then update the status text, the window title and the change flag, or show an error
 * dialog. ImportContext adds each file whose content hash is not yet known and reports progress as
 * it goes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using Path = System.IO.Path;

namespace Layout
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void ShowLabelWhenReady(object s, RunWorkerCompletedEventArgs args)
        {
            // The status label is hidden only when isDirty is false; otherwise its visibility is
            // left unchanged.
            if (!isDirty)
            {
                statusLabel.Visibility = Visibility.Hidden;
            }
            return;
        }

        private void OnCaptureCompleted(object s, RunWorkerCompletedEventArgs args)
        {
            // The status message is cleared before the image list is rebuilt and the configuration
            // reapplied; keyboard focus then goes to the canvas.
            BeginStatusUpdate(null);
            RefreshImageList();

            ApplyConfiguration();

            drawingCanvas.Focus();
        }

        private void OnJobCompleted(object s, RunWorkerCompletedEventArgs args)
        {
            Logger.LogEntry();
            // Reading args.Result raises an exception if DoWork ended with one; CapturePage
            // catches its own exceptions, so its dictionary is always set.
            Dictionary<string, object> result = (Dictionary<string, object>)args.Result;

            // Values are read by the keys PageCapture.CapturePage writes: "FilePath" holds the
            // extension, "Error" the success flag, "WasCancelled" the Overwrite flag and
            // "ExceptionMessage" the output path.
            string fileExtension = (string)result["FilePath"];
            bool success = (bool)result["Error"];
            bool openAfterwards = (bool)result["WasCancelled"];
            string targetPath = (string)result["ExceptionMessage"];

            if (success)
            {
                BeginStatusUpdate("The file was successfully loaded!");
                if (openAfterwards)
                {
                    // The exported file is opened only when the job succeeded and the Overwrite
                    // flag was set.
                    Process.Start(targetPath);
                }
            }
            else
            {
                BeginStatusUpdate(null);

                // The dialog wording depends on the Overwrite flag: false says saving, true says
                // loading; outputPath is appended whenever it is non-null.
                if (!openAfterwards)
                {
                    MessageBox.Show("An error occurred when saving the file." + (outputPath != null ? "\r\nAnd accessing path: " + outputPath : ""),
                        "Error Occurred", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show("An error occurred when loading the file." + (outputPath != null ? "\r\nAnd accessing path: " + outputPath : ""),
                        "Error Occurred", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            Logger.LogEntry();
        }



        [Serializable]
        internal sealed class HandlerCache
        {
            public static DoWorkEventHandler DoWorkHandler;
            public static readonly HandlerCache Instance = new HandlerCache();

            internal void HandleWork(object sender, DoWorkEventArgs e)
            {
                // Blocks the worker thread for the interval returned by Constants.Get.
                Thread.Sleep(Constants.Get(25712));
            }
        }

        /// <summary>
        /// Paths, Worker and Owner must be assigned before LoadThumbnails runs; Worker needs
        /// WorkerReportsProgress enabled or ReportProgress throws InvalidOperationException.
        /// </summary>
        private sealed class ImportContext
        {
            public string[] Paths;

            public BackgroundWorker Worker;

            public MainWindow Owner;

            internal void LoadThumbnails(object sender, DoWorkEventArgs e)
            {
                // Progress grows by 4 per added entry and has no cap: 25 entries report 100, and a
                // 26th reports 104.
                int progress = 0;

                List<string> files = Logger.CollectFiles(Paths);
                // A null list from CollectFiles means nothing is imported and no progress is
                // reported.
                if (files != null)
                {
                    foreach (string filePath in files)
                    {
                        if (File.Exists(filePath))
                        {
                            byte[] content = File.ReadAllBytes(filePath);
                            // The key is the hex form of the hash of the file bytes, so two files
                            // with identical content under different names count as one.
                            string key = Logger.ToHexString(Logger.ComputeHash(content));
                            if (!(Owner.viewModel.imageIds.ContainsKey(key)))
                            {
                                string fileName = Path.GetFileName(filePath);
                                DateTime lastWriteTime = File.GetLastWriteTime(filePath);

                                Dictionary<object, object> entry = Document.DeserializeEntry(content);
                                // Files that DeserializeEntry cannot turn into an entry are
                                // skipped without advancing progress.
                                if (entry != null)
                                {
                                    // Each value is cast to its expected type; a missing key or
                                    // wrong type throws and ends the worker with an error.
                                    Owner.viewModel.AddEntry((string)entry["id"],
                                        (BitmapImage)entry["picture"], (string)entry["name"],
                                        fileName, lastWriteTime,
                                        (Size2)entry["source"]);

                                    progress += 4;
                                    Worker.ReportProgress(progress);
                                }
                            }
                        }
                    }
                }
            }
        }

        private sealed class FileSaver
        {
            public string FilePath;

            public MainWindow Owner;

            internal void SaveFile(object sender, DoWorkEventArgs e)
            {
                Logger.LogEntry();
                // Only the ".design" extension writes anything; any other extension leaves success
                // false and no file is touched.
                string extension = Owner.GetFileExtension(FilePath);

                Dictionary<string, object> result = new Dictionary<string, object>();
                result["FilePath"] = extension;

                bool success = false;

                if (extension == ".design")
                {
                    try
                    {
                        byte[] data = Owner.viewModel.Serialize();

                        File.WriteAllBytes(FilePath, data);
                        success = true;
                    }
                    catch (Exception)
                    {
                        // Any exception from serializing or writing, such as an I/O failure, is
                        // turned into a false result rather than propagated.
                        success = false;
                    }
                }
                // As in CapturePage, "Error" carries the success flag and "ExceptionMessage" the
                // path, so completion handlers can read either worker's result.
                result["Error"] = success;
                result["ExceptionMessage"] = FilePath;

                e.Result = result;
            }

            internal void OnSaveCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                Logger.LogEntry();
                Dictionary<string, object> result = (Dictionary<string, object>)e.Result;

                string extension = (string)result["FilePath"];
                bool success = (bool)result["Error"];

                // hasChanges is cleared only after a successful .design save; a failed save sets
                // it, so the design stays marked unsaved.
                if (extension == ".design")
                {
                    if (success)
                    {
                        Owner.customTitle = FilePath;
                        Owner.viewModel.hasChanges = false;
                    }
                    else
                    {
                        Owner.viewModel.hasChanges = true;
                    }
                }
                // A non-.design extension always arrives here with success false, so the status is
                // cleared without a dialog.
                if (success)
                {
                    if (extension == ".design")
                    {
                        Owner.BeginStatusUpdate("The file was successfully saved!");
                    }
                }
                else
                {
                    Owner.BeginStatusUpdate(null);

                    if (extension == ".design")
                    {
                        MessageBox.Show("error message", "error title", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                // ShowInfoMessage runs after every outcome, success or failure.
                Owner.ShowInfoMessage();
                Logger.LogEntry();
            }
        }

        private sealed class PageCapture
        {

            public string FilePath;

            public bool Overwrite;

            public double Scale;

            public BackgroundWorker Worker;

            public MainWindow Owner;

            internal void CapturePage(object sender, DoWorkEventArgs e)
            {
                Logger.LogEntry();
                string currentExtension = Path.GetExtension(FilePath).ToLower();
                // GetFileExtension decides the output format, while currentExtension is the
                // literal extension of the path.
                string extension = Owner.GetFileExtension(FilePath);

                // When SVG output is chosen but the path ends differently, e.g. "page.png", the
                // path becomes "page.svg"; a path with no extension keeps its name unchanged.
                if (extension == ".svg")
                {
                    if (!(currentExtension == ".svg"))
                    {
                        if (currentExtension != null)
                        {
                            if (currentExtension.Length > 0)
                            {
                                FilePath = Path.ChangeExtension(FilePath, ".svg");
                            }
                        }
                        currentExtension = ".svg";
                    }
                }

                Dictionary<string, object> result = new Dictionary<string, object>();
                result["FilePath"] = extension;
                result["WasCancelled"] = Overwrite;

                // take a snapshot of the design:
                bool success = false;
                try
                {
                    // SVG is written only for svg output when the page area exceeds 350: a 20×20
                    // page (400) uses SaveAsSvg, while 10×30 (300) falls through to the bitmap
                    // encoder with ".svg".
                    if ((Owner.viewModel.options.PageWidth *
                        Owner.viewModel.options.PageHeight) > 350 && extension == ".svg")
                    {
                        success = Owner.SaveAsSvg(Owner.viewModel.options.PageWidth,
                            Owner.viewModel.options.PageHeight,
                            Owner.viewModel.options.PageElements, FilePath, Scale, Worker);
                    }
                    else
                    {
                        RenderTargetBitmap renderTarget = Owner.RenderPage(Owner.viewModel.options.PageWidth,
                            Owner.viewModel.options.PageHeight, Worker);
                        // Freezing makes the rendered bitmap read-only so it can be used by the
                        // encoder from this worker thread.
                        renderTarget.Freeze();

                        BitmapEncoder encoder = Owner.CreateEncoder(renderTarget, Scale, extension, Constants.Get(25764) != 0);

                        // save to external file:
                        using FileStream externalWriter = new FileStream(FilePath, FileMode.Create);
                        encoder.Save(externalWriter);
                        externalWriter.Close();

                        success = true;
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
                // A failure in either SaveAsSvg or bitmap encoding is reported as false, and the
                // path returned may be the one with the extension replaced.
                result["Error"] = success;
                result["ExceptionMessage"] = FilePath;

                e.Result = result;
            }
        }
    }
}
