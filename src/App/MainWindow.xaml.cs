/*
 * Builds the editor window and runs the update check. The constructor fills the point-size and
 * font pickers, the three thumbnail lists and the index-parallel swatch and slider lists, and
 * optionally loads a project named at startup before the first refresh. For updates,
 * StartUpdateCheck fetches the appcast feed asynchronously. DownloadAppcastDataCompleted then
 * parses it, keeps the setup url and hash in fields, and compares versions. When the user accepts,
 * DownloadUpdate fetches the setup file to the path from GetSetupFilePath, and
 * DownloadSetupFileCompleted checks its SHA-1 against expectedHash. A feed must be parsed before
 * DownloadUpdate runs, because the download url comes only from that parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace App
{
    public partial class MainWindow : Window
    {
        public const int Slot0 = 0;
        public const int Slot1 = 1;
        public const int Slot2 = 2;
        public const int Slot3 = 3;
        public const int Slot4 = 4;
        public const int Slot5 = 5;
        public const int Slot6 = 6;
        public const int Slot7 = 7;
        public const int Slot8 = 8;
        string filePath;
        DesignProject document;
        private bool isBusy;
        /// <summary>
        /// Starts true, so every handler that checks it returns at once until something clears it;
        /// that includes CheckForUpdates_Click, addImagesAction and the delete-key handler.
        /// </summary>
        private bool isInputLocked = true;
        bool isSnapping;
        private List<Button> swatchButtons;
        private List<Rectangle> swatchRectangles;
        private List<Slider> adjustmentSliders;
        private List<Label> sliderLabels;
        private List<Label> swatchLabels;
        private List<AnalysisResult> undoHistory = new List<AnalysisResult>();
        private List<AnalysisResult> redoHistory = new List<AnalysisResult>();
        private List<Viewport> colorEntries;
        private bool isLoaded;
        private bool isBusyStatusShown;
        private string pendingFileName;
        /// <summary>
        /// Holds the kind of the most recent check for the asynchronous completion handler. Only a
        /// manual check shows the up-to-date, newer-version and error messages. A later automatic
        /// check overwrites the value before an earlier download completes.
        /// </summary>
        private bool isManualCheck = false;
        private DateTime sessionStart = DateTime.Now;
        /// <summary>
        /// Created in DownloadUpdate. The progress callback and DownloadSetupFileCompleted write to
        /// its labels.
        /// </summary>
        private UpdateDownloadWindow downloadDialog;
        /// <summary>
        /// Compared with string.Equals against the lower-case hex SHA-1 of the downloaded file. The
        /// comparison is case-sensitive, so a hash with upper-case letters from the feed never
        /// matches and the download is reported as an error.
        /// </summary>
        private string expectedHash;
        private string updateDownloadUrl;

        public MainWindow()
        {
            document = new DesignProject();
            isSnapping = true;
            CodeFormatter.Initialize();
            InitializeComponent();

            pointSizeBox.Items.Clear();
            List<double> list = new List<double>();
            list.Add(9d);
            list.Add(10d);
            list.Add(11d);
            list.Add(12d);
            list.Add(13d);
            list.Add(14d);
            list.Add(18d);
            list.Add(24d);
            list.Add(36d);
            list.Add(48d);
            list.Add(64d);
            list.Add(72d);
            list.Add(96d);
            list.Add(144d);
            list.Add(288d);
            list.Add(576d);
            list.Add(864d);
            foreach (double size in list)
            {
                ComboBoxItem item = new ComboBoxItem();
                // Each size becomes its default string, e.g. 9d + "" is "9" and 144d is "144", so
                // the picker holds the numbers as text.
                item.Content = size + "";
                pointSizeBox.Items.Add(item);
            }

            fontFamilyBox.Items.Clear();
            foreach (FontFamily font in FontRegistry.FontFamilies)
            {
                ComboBoxItem fontItem = new ComboBoxItem();
                fontItem.FontFamily = font;
                fontItem.FontSize = 13;
                fontItem.Height = 30;
                fontItem.HorizontalContentAlignment = HorizontalAlignment.Left;
                fontItem.VerticalAlignment = VerticalAlignment.Center;
                fontItem.VerticalContentAlignment = VerticalAlignment.Center;
                String fontName = font.Source;
                // A family's friendly name from FamilyNameMap is shown when its Source is a key
                // there; otherwise the raw Source string is the label. The item's FontFamily is
                // always the real family, so each entry previews in its own typeface.
                if (FontRegistry.FamilyNameMap.ContainsKey(font.Source))
                {
                    fontName = FontRegistry.FamilyNameMap[font.Source];
                }
                fontItem.Content = fontName;
                fontFamilyBox.Items.Add(fontItem);
            }

            // The grid, shape and frame lists all use the same 100 by 100 thumbnail with a 4-pixel
            // margin. Only the source collection and the target list differ.
            List<GridLayout> grids = GridLoader.LoadGrids();
            foreach (GridLayout grid in grids)
            {
                ThumbnailItem view = new ThumbnailItem(grid);
                view.Width = 100;
                view.Height = 100;
                view.Margin = new Thickness(4);
                clipartList.Items.Add(view);
            }

            List<ChartSeries> shapes = ItemListFactory.CreateShapes();
            foreach (ChartSeries shape in shapes)
            {
                ThumbnailItem view = new ThumbnailItem(shape);
                view.Width = 100;
                view.Height = 100;
                view.Margin = new Thickness(4);
                templateList.Items.Add(view);
            }

            List<PlainFrame> frames = ItemListFactory.CreateFrames();
            foreach (PlainFrame frame in frames)
            {
                ThumbnailItem view = new ThumbnailItem(frame);
                view.Width = 100;
                view.Height = 100;
                view.Margin = new Thickness(4);
                imageList.Items.Add(view);
            }

            // These lists are parallel by index. Swatch button, rectangle, slider, slider label and
            // swatch label at the same position belong together, so reordering one list means
            // reordering them all.
            swatchButtons = new List<Button>();
            swatchButtons.Add(this.swatch1Button);
            swatchButtons.Add(this.swatch2Button);
            swatchButtons.Add(this.swatch3Button);
            swatchButtons.Add(this.swatch4Button);
            swatchButtons.Add(this.swatch5Button);
            swatchRectangles = new List<Rectangle>();
            swatchRectangles.Add(this.swatch1Rectangle);
            swatchRectangles.Add(this.swatch2Rectangle);
            swatchRectangles.Add(this.swatch3Rectangle);
            swatchRectangles.Add(this.swatch4Rectangle);
            swatchRectangles.Add(this.swatch5Rectangle);
            adjustmentSliders = new List<Slider>();
            adjustmentSliders.Add(this.sliderA);
            adjustmentSliders.Add(this.sliderB);
            adjustmentSliders.Add(this.sliderC);
            adjustmentSliders.Add(this.sliderD);
            adjustmentSliders.Add(this.sliderE);
            sliderLabels = new List<Label>();
            sliderLabels.Add(this.sliderLabel1);
            sliderLabels.Add(this.sliderLabel2);
            sliderLabels.Add(this.sliderLabel3);
            sliderLabels.Add(this.sliderLabel4);
            sliderLabels.Add(this.sliderLabel5);
            // Unlike the other four lists, this one starts with transparencyLabel. So
            // swatchLabels[0] is the transparency label and swatchLabels[1] is swatch1Label, one
            // position behind swatch1Button at swatchButtons[0].
            swatchLabels = new List<Label>();
            swatchLabels.Add(this.transparencyLabel);
            swatchLabels.Add(this.swatch1Label);
            swatchLabels.Add(this.swatch2Label);
            swatchLabels.Add(this.swatch3Label);
            swatchLabels.Add(this.swatch4Label);
            Canvas.HostWindow = this;
            if (Application.Current.Properties["FileToLoad"] != null)
            {
                string fileToLoad = Application.Current.Properties["FileToLoad"].ToString();
                if (fileToLoad != null)
                {
                    try
                    {
                        // A read error such as a missing file goes to the catch below. It is
                        // logged and rethrown there, so the window is not constructed.
                        byte[] projectBytes = File.ReadAllBytes(fileToLoad);
                        // A null result means the project loaded. Only then is filePath set, which
                        // makes the title show the file name instead of "Untitled".
                        Dictionary<string, string> errorMessage = document.ReadProjectFile(projectBytes);
                        if (errorMessage == null)
                        {
                            filePath = fileToLoad;
                        }
                        else
                        {
                            // The project read so far is dropped.
                            document = new DesignProject();
                            MessageBox.Show(
                                 errorMessage["PROJECT_FILE_ERROR_MESSAGE_KEY"],
                                 errorMessage["PROJECT_FILE_ERROR_TITLE_KEY"],
                                 MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    catch (Exception ex)
                    {
                        CodeFormatter.Log(ex.ToString());
                        throw ex;
                    }
                }
            }
            // These run whether a file was loaded, rejected or never given. UpdateTitle adds "*"
            // only when the document reports changes.
            RefreshImageList();
            RefreshView();
            UpdateTitle();
        }






        private void CheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }
            StartUpdateCheck(true);
        }

        public void StartUpdateCheck(bool isManual)
        {
            isManualCheck = isManual;
            // With unsaved changes an automatic check does nothing at all, and a manual one only
            // asks the user to save first.
            if (!document.HasChanges)
            {
                bool appcastDownloadAllowed = false;

                // TimeSpan(0, 20, 0, 0) is zero days and 20 hours. A marker 21 hours old allows
                // the feed download; one 19 hours old allows it only for a manual check.
                if (StartupMarker.GetMarkerAge().CompareTo(new TimeSpan(0, 20, 0, 0)) > 0)
                //if user forced to check for updates or last update check was 20 hrs ago force check for updates
                {
                    appcastDownloadAllowed = true;
                }

                if (isManualCheck || appcastDownloadAllowed)
                {
                    try
                    {
                        // WebClient raises DownloadDataCompleted through the synchronization
                        // context captured here. Started from the UI thread, the handler therefore
                        // runs on that thread and can show dialogs.
                        WebClient downloader = new WebClient();
                        downloader.DownloadDataCompleted += DownloadAppcastDataCompleted;
                        downloader.DownloadDataAsync(new Uri("https://downloads.example/AppDownloads/designer_windows_appcast.xml"));
                    }
                    catch (Exception ex)
                    {
                        CodeFormatter.Log("Exception in update");
                        CodeFormatter.Log(ex.ToString());
                    }
                }
            }
            else if (isManualCheck)
            {
                string title = "Save";
                string errorMessage = "Please save your design and try again.";
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Asterisk;
                MessageBox.Show(errorMessage, title, button, icon);
            }
        }

        private void DownloadAppcastDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            try
            {
                // e.Result is read only after Cancelled and Error are checked, because reading
                // Result on a failed or cancelled download throws.
                if (!e.Cancelled && e.Error == null && e.Result != null)
                {
                    string downloadedData = System.Text.Encoding.UTF8.GetString(e.Result);
                    CodeFormatter.Log("=======Downloaded appcast============");
                    CodeFormatter.Log(downloadedData);
                    CodeFormatter.Log("===================");
                    // Any missing node or attribute in the feed throws a NullReferenceException.
                    // The catch below logs it and, for a manual check, shows the update error.
                    // Url and hash are kept in fields for DownloadUpdate, which runs later from the
                    // update dialog. Until a feed has been parsed, updateDownloadUrl is null.
                    string newUpdateReleaseNotes;
                    string updatedOnlineVersion = UpdateFeed.Parse(downloadedData, out updateDownloadUrl, out expectedHash, out newUpdateReleaseNotes);
                    CodeFormatter.Log("Online Version:" + updatedOnlineVersion);
                    Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    // The sign decides the branch. A negative result opens UpdateWindow, zero
                    // means up to date, and a positive result means the running build is newer.
                    int comparison = UpdateFeed.Compare(currentVersion, updatedOnlineVersion);
                    // The marker is rewritten only after the feed parsed and the versions
                    // compared. A failed download or a parse exception leaves the old marker, so
                    // the next automatic check still runs.
                    StartupMarker.CreateMarker();//save the details of update check done time on os
                    if (comparison < 0)
                    {
                        CodeFormatter.Log("=================== Requires Update =============");
                        UpdateWindow dialog = new UpdateWindow(updatedOnlineVersion, currentVersion.ToString(), newUpdateReleaseNotes);
                        dialog.Owner = this;
                        // ShowDialog blocks inside this handler until the update dialog closes.
                        dialog.ShowDialog();
                    }
                    else if (comparison == 0)
                    {
                        CodeFormatter.Log("=================== Up to Date =============");
                        if (isManualCheck)
                        {
                            string title = "You're up-to-date!";//message box title
                            string errorMessage = "ObdaTia " + currentVersion.ToString() + " is currently the newest version available.";//message
                            MessageBoxButton button = MessageBoxButton.OK;
                            MessageBoxImage icon = MessageBoxImage.Information;
                            MessageBox.Show(errorMessage, title, button, icon);
                        }
                    }
                    else
                    {
                        if (isManualCheck)
                        {
                            string title = "You're running a newer version!";
                            string errorMessage = "ObdaTia " + currentVersion.ToString() + " is newer than the version available online:" + updatedOnlineVersion;
                            MessageBoxButton button = MessageBoxButton.OK;
                            MessageBoxImage icon = MessageBoxImage.Information;
                            MessageBox.Show(errorMessage, title, button, icon);
                        }
                    }
                }
                else
                {
                    if (isManualCheck)
                    {
                        string title = "Update Error!";
                        string errorMessage = "An error occured in retrieving update information. Please try again later.";
                        MessageBoxButton button = MessageBoxButton.OK;
                        MessageBoxImage icon = MessageBoxImage.Information;
                        MessageBox.Show(errorMessage, title, button, icon);
                    }
                }
            }
            catch (Exception ex)
            {
                CodeFormatter.Log ("Exception in DownloadAppcastDataCompleted");
                CodeFormatter.Log(ex.ToString());
                if (isManualCheck)
                {
                    MessageBox.Show("An error occured in retrieving update information. Please try again later.", "Update Error!", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Needs updateDownloadUrl from an earlier parsed feed. Without it the Uri constructor
        /// throws before anything starts, and the catch only logs.
        /// </summary>
        public void DownloadUpdate()
        {
            try
            {
                WebClient downloader = new WebClient();
                downloader.DownloadFileCompleted += DownloadSetupFileCompleted;
                downloader.DownloadProgressChanged += DownloadSetupProgressCallback;
                string setupFile = GetSetupFilePath();
                // The download starts before downloadDialog is assigned. Its callbacks are posted
                // to the UI thread's dispatcher and cannot run until ShowDialog starts pumping
                // messages, by which time the field is set.
                downloader.DownloadFileAsync(new Uri(updateDownloadUrl), setupFile);
                downloadDialog = new UpdateDownloadWindow();
                downloadDialog.Owner = this;
                downloadDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                CodeFormatter.Log("Exception in downloadUpdate");
                CodeFormatter.Log(ex.ToString());
            }
        }

        private void DownloadSetupProgressCallback(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // The byte count is divided by 1024 until it drops below 1024 or reaches "GB".
            // Example: 1,572,864 bytes gives 1536 and then 1.5, shown as "1.5 MB". The "0.##"
            // format keeps at most two decimals.
            string[] suf ={ "B", "KB", "MB", "GB" };
            double len = e.BytesReceived;

            int order = 0;
            // The order + 1 < suf.Length bound stops at GB, so very large counts stay in GB, e.g.
            // 5120 GB, and never index past the array.
            while (len >= 1024 && order + 1 < suf.Length)
            {
                order++;
                len /= 1024;
            }

            string result = String.Format("{0:0.##} {1}", len, suf[order]);
            downloadDialog.StatusLabel.Content = "Downloading Update... " + result + " downloaded.";
        }

        private string GetSetupFilePath()
        {
            // The same fixed path serves as the download target, as the file
            // DownloadSetupFileCompleted hashes, and as the file LaunchSetupAndExit starts. The
            // file that is checked is therefore the one that runs.
            string folderLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            return System.IO.Path.Combine(folderLocation, "ObdaTiaSetup.exe");
        }
    }
}
