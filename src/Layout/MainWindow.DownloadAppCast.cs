/*
 * Checks an appcast XML feed for a newer release, then downloads, verifies and launches a setup
 * program, and also holds window title, status-bar and page-rendering helpers. The feed handler
 * stores the enclosure URL in lastError and its SHA-1 in expectedHash. StartSetupDownload reads
 * lastError and saves the file at the path from GetSetupFilePath. DownloadSetupFileCompleted
 * hashes that same file against expectedHash and, on a match, enables the install button of the
 * progress window kept in activeOptions. LaunchSetupAndExit then runs the file, so the feed
 * handler must run before the download starts.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace Layout
{
    public partial class MainWindow
    {
        /// <summary>
        /// Handles the finished appcast request by parsing the feed and comparing the newest
        /// version with the running assembly. A missing node or attribute throws a
        /// NullReferenceException, and a malformed version throws too. Both are caught below and
        /// only logged, with no message shown.
        /// </summary>
        private void DownloadAppcastDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                // A cancelled, failed or empty download takes the else branch, which reports only
                // when autoRefresh is set.
                if (!e.Cancelled && e.Error == null && e.Result != null)
                {
                    string AppCastData = System.Text.Encoding.UTF8.GetString(e.Result);
                    Logger.Log(ResourceStrings.Resolve(7056));
                    Logger.Log(AppCastData);
                    Logger.Log(ResourceStrings.Resolve(7131));

                    XmlDocument appcastData = new XmlDocument();
                    // With no resolver, external DTDs and entities in the feed are never fetched
                    // while parsing.
                    appcastData.XmlResolver = null;
                    appcastData.LoadXml(AppCastData);

                    string rootNode = ResourceStrings.Resolve(7170);
                    XmlNode channelNode = appcastData.SelectSingleNode(rootNode);
                    XmlNode enclosureNode = channelNode.SelectSingleNode(ResourceStrings.Resolve(7203));

                    string latestVersionText = enclosureNode.Attributes["sparkle:version"].InnerText;
                    Logger.Log(ResourceStrings.Resolve(7253) + latestVersionText);
                    // The enclosure URL and hash are kept in fields so the later download and hash
                    // check can use them.
                    lastError = enclosureNode.Attributes["url"].InnerText;
                    expectedHash = enclosureNode.Attributes["shasum"].InnerText;

                    XmlNode releaseNotesNode = channelNode.SelectSingleNode(ResourceStrings.Resolve(7304));
                    string releaseNotesLink = null;
                    // Release notes are optional, so a missing node leaves the link null for the
                    // dialog.
                    if (releaseNotesNode != null)
                    {
                        if (releaseNotesNode.InnerText != null)
                        {
                            releaseNotesLink = releaseNotesNode.InnerText.Trim();
                        }
                    }

                    System.Version latestVersion = new System.Version(latestVersionText);
                    System.Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;

                    UpdateStateResetter.DumpNoLatestVersion();
                    if (appVersion.CompareTo(latestVersion) < 0)
                    {
                        Logger.Log("New Version Found");
                        UpdateInfoWindow di = new UpdateInfoWindow(latestVersionText, appVersion.ToString(), releaseNotesLink);
                        di.Owner = this;

                        Nullable<bool> ret = di.ShowDialog();
                    }
                    else
                    {
                        if (appVersion.CompareTo(latestVersion) == 0)
                        {
                            Logger.Log("No New Version Found");
                            if (autoRefresh)
                            {
                                string caption = ResourceStrings.Resolve(7525);
                                string APPUpdateNoNewFoundMsg = String.Concat(ResourceStrings.Resolve(5503), appVersion.ToString(), ResourceStrings.Resolve(7562));
                                MessageBoxResult apiRestoreSuccessMsg = MessageBox.Show(APPUpdateNoNewFoundMsg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        else if (autoRefresh)
                        {
                            string caption = ResourceStrings.Resolve(7649);
                            string previousNewFoundMsg = String.Concat(ResourceStrings.Resolve(5503), appVersion.ToString(), ResourceStrings.Resolve(7712), latestVersionText);
                            MessageBoxResult apiRestoreSuccessMsg = MessageBox.Show(previousNewFoundMsg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
                else
                {
                    if (autoRefresh)
                    {
                        string caption = ResourceStrings.Resolve(7801);
                        string APPUpdateNotCompletedMsg = ResourceStrings.Resolve(7828);
                        MessageBoxResult apiRestoreSuccessMsg = MessageBox.Show(APPUpdateNotCompletedMsg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ResourceStrings.Resolve(7978));
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Starts the asynchronous download to the fixed setup path and then blocks in a modal
        /// progress window. The progress and completion handlers write into that window through
        /// activeOptions. Any failure to start, such as a null or malformed URL, is logged only.
        /// </summary>
        public void StartSetupDownload()
        {
            try
            {
                WebClient Session = new WebClient();
                Session.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadSetupFileCompleted);
                Session.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadSetupProgressCallback);

                string SetupPath = GetSetupFilePath();
                Session.DownloadFileAsync(new Uri(lastError), SetupPath);

                activeOptions = new UpdateProgressWindow();
                activeOptions.Owner = this;

                Nullable<bool> appDownResult = activeOptions.ShowDialog();
            }
            catch (Exception err)
            {
                Logger.Log(ResourceStrings.Resolve(8061));
                Logger.Log(err.ToString());
            }
        }

        /// <summary>
        /// Shows the total download size, scaled to the largest unit that keeps it at or above 1.
        /// For example, 5,242,880 bytes divides twice by 1024 to give 5 with "MB". The loop stops
        /// at GB even for larger sizes. A negative total, which means an unknown length, skips the
        /// loop and is shown in bytes.
        /// </summary>
        private void DownloadSetupProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            String[] units = new[] { "bytes", "KB", "MB", "GB" };
            var fileSize = (double)e.TotalBytesToReceive;
            int index = 0;
            while (fileSize >= 1024 && (index + 1) < units.Length)
            {
                index++;
                fileSize /= 1024;
            }
            String downloadSpeed = String.Format(ResourceStrings.Resolve(8134), fileSize, units[index]);
            activeOptions.StatusLabel.Content = String.Concat(ResourceStrings.Resolve(8159), downloadSpeed, ResourceStrings.Resolve(8204));
        }

        /// <summary>
        /// Every download, hash check and launch uses this single path under LocalApplicationData,
        /// so each new download overwrites the previous file.
        /// </summary>
        private string GetSetupFilePath()
        {
            string downloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string SetupPath = Path.Combine(downloadFolder, "ExeGDUpdate.exe");

            return SetupPath;
        }

        /// <summary>
        /// Any of three outcomes shows the failure status and leaves the install button disabled: a
        /// failed download, a hash mismatch, or an exception while reading the file.
        /// </summary>
        private void DownloadSetupFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool downloadOk = true;
            try
            {
                if (!e.Cancelled && e.Error == null)
                {
                    string SetupPath = GetSetupFilePath();
                    string sha1 = null;
                    using (FileStream fileH = File.OpenRead(SetupPath))
                    {
                        SHA1Managed sha = new SHA1Managed();
                        byte[] hash = sha.ComputeHash(fileH);
                        // BitConverter gives pairs like "AB-3F-…". Stripping the dashes and
                        // lowercasing yields 40 hex characters. The comparison below is exact, so
                        // the feed's shasum matches only in that form.
                        sha1 = BitConverter.ToString(hash).Replace("-", string.Empty);
                        sha1 = sha1.ToLower();
                        Logger.Log(ResourceStrings.Resolve(8289) + sha1);
                    }
                    if (expectedHash == sha1)
                    {
                        activeOptions.InstallButton.IsEnabled = true;
                        activeOptions.StatusLabel.Content = ResourceStrings.Resolve(8304);
                    }
                    else
                    {
                        downloadOk = false;
                    }
                }
                else
                {
                    downloadOk = false;
                }
            }
            catch (Exception err)
            {
                downloadOk = false;
                Logger.Log(ResourceStrings.Resolve(8387));
                Logger.Log(err.ToString());
            }
            if (!downloadOk)
            {
                activeOptions.StatusLabel.Content = ResourceStrings.Resolve(8466);
            }
        }

        public void EmptyHook()
        {
        }

        /// <summary>
        /// Starts whatever file sits at the setup path, then shuts the application down without
        /// waiting for it.
        /// </summary>
        public void LaunchSetupAndExit()
        {
            string SetupPath = GetSetupFilePath();

            Process setupProcess = Process.Start(SetupPath);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Returns only the file name of customTitle, so "docs/plan.xml" becomes "plan.xml". A null
        /// customTitle falls back to a resource string.
        /// </summary>
        private string GetTitleText()
        {
            if (customTitle == null)
            {
                return ResourceStrings.Resolve(8535);
            }
            return Path.GetFileName(customTitle);
        }

        /// <summary>
        /// Builds the window title from a prefix, the file name and a suffix that is added only
        /// when the view model reports unsaved changes.
        /// </summary>
        private void ShowInfoMessage()
        {
            string prefix = ResourceStrings.Resolve(8552);
            string titleText = GetTitleText();
            string suffix;
            if (!viewModel.hasChanges)
            {
                suffix = "";
            }
            else
            {
                suffix = ResourceStrings.Resolve(8571);
            }
            this.Title = String.Concat(prefix, titleText, suffix);
        }

        /// <summary>
        /// Puts the window into a busy state: the progress bar shows, the main grid is disabled and
        /// isDirty is set. A null message hides the label instead of clearing it.
        /// </summary>
        public void SetStatusMessage(string message)
        {
            isDirty = true;
            downloadProgressBar.Visibility = Visibility.Visible;
            if (message != null)
            {
                statusLabel.Content = message;
                statusLabel.Visibility = Visibility.Visible;
            }
            else
            {
                statusLabel.Visibility = Visibility.Collapsed;
            }
            mainGrid.IsEnabled = false;
        }

        /// <summary>
        /// Undoes the busy state, then runs HandlerCache's HandleWork on a background thread and
        /// calls ShowLabelWhenReady when that work completes.
        /// </summary>
        public void BeginStatusUpdate(string message)
        {
            isDirty = false;
            mainGrid.IsEnabled = true;
            downloadProgressBar.Visibility = Visibility.Collapsed;
            if (message != null)
            {
                statusLabel.Content = message;
                statusLabel.Visibility = Visibility.Visible;
            }
            else
            {
                statusLabel.Visibility = Visibility.Collapsed;
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(HandlerCache.Instance.HandleWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ShowLabelWhenReady);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Clears the document, assigns the new measurement, applies the configuration, and forces
        /// the canvas to redraw.
        /// </summary>
        public void SetCustomSize(Measurement size)
        {
            ResetDocument(false, false, ResourceStrings.Resolve(8574));
            viewModel.options = size;
            ApplyConfiguration();
            drawingCanvas.InvalidateVisual();
        }

        /// <summary>
        /// Renders one horizontal slice of the page, starting at pageStartY and recPageSizeY tall,
        /// into a 96-DPI bitmap, so one pixel equals one device-independent unit.
        /// </summary>
        private RenderTargetBitmap RenderVisualToBitmap(int pageSizeWidth, int pageSizeHeight, int pageStartY, int recPageSizeY, BackgroundWorker worker, double progressStart, double progressRange)
        {
            int recHeight = recPageSizeY;
            // The last slice is trimmed to the page. For example, a page height of 3000, a start
            // of 2500 and a slice of 1000 give a height of 500.
            if ((pageStartY + recPageSizeY) > pageSizeHeight)
            {
                recHeight = pageSizeHeight - pageStartY;
            }
            DrawingVisual dv = new DrawingVisual();
            // Shifting the drawing up by pageStartY puts the slice's top row at y = 0 of the
            // bitmap.
            dv.Transform = new TranslateTransform(0, -pageStartY);
            viewModel.Render(dv, pageSizeWidth, pageSizeHeight, false, progressStart, progressRange, worker);
            RenderTargetBitmap bmp = new RenderTargetBitmap(pageSizeWidth, recHeight, 96, 96, PixelFormats.Default);
            bmp.Render(dv);
            return bmp;
        }
    }
}
