/*
 * Builds the main editing window and lets it check for updates. The constructor fills the
 * font-size and font-family pickers and three item lists, then groups related controls into lists.
 * It links the drawing canvas back to this window and, when an application property names a file,
 * tries to load that file into the document. It finishes with the refresh, configuration and
 * info-message steps. CheckForUpdates reads the shared viewModel and the autoRefresh field, and it
 * can start an asynchronous download whose result goes to DownloadAppcastDataCompleted.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Layout {

    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {

        public MainWindow() {
            // When this flag is true, CheckForUpdates_Click returns without doing anything.
            this.isBusy = ValueTable.Get(5272) != 0;
            this.undoStates = new List<LoadContext>();
            this.redoStates = new List<LoadContext>();
            this.lastUpdated = SettingsFactory.Create();
            // A fresh document that the optional load further down may replace again.
            this.viewModel = new Document();
            this.isBusy2 = ValueTable.Get(5276) != 0;
            Logger.Initialize();
            // The named controls used below are only connected by InitializeComponent, so every
            // use of them has to come after this call.
            this.InitializeComponent();

            // Clearing first drops any items declared in markup, so the picker ends up holding
            // exactly the 17 sizes added below.
            this.FontSizeComboBox.Items.Clear();
            List<double> list = new List<double>();
            list.Add(ValueTable.GetDouble(5280));
            list.Add(ValueTable.GetDouble(5288));
            list.Add(ValueTable.GetDouble(5296));
            list.Add(ValueTable.GetDouble(5304));
            list.Add(ValueTable.GetDouble(5312));
            list.Add(ValueTable.GetDouble(5320));
            list.Add(ValueTable.GetDouble(5328));
            list.Add(ValueTable.GetDouble(5336));
            list.Add(ValueTable.GetDouble(5344));
            list.Add(ValueTable.GetDouble(5352));
            list.Add(ValueTable.GetDouble(5360));
            list.Add(ValueTable.GetDouble(5368));
            list.Add(ValueTable.GetDouble(5376));
            list.Add(ValueTable.GetDouble(5384));
            list.Add(ValueTable.GetDouble(5392));
            list.Add(ValueTable.GetDouble(5400));
            list.Add(ValueTable.GetDouble(5408));
            foreach (double d in list)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                // Each size is shown through double.ToString(), so its text follows the current
                // culture's number format.
                comboBoxItem.Content = d.ToString();
                this.FontSizeComboBox.Items.Add(comboBoxItem);
            }

            this.modeComboBox.Items.Clear();
            foreach (FontFamily ff in FontCatalog.AllFamilies)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.FontFamily = ff;
                ci.FontSize = ValueTable.GetDouble(5416);
                ci.Height = ValueTable.GetDouble(5424);
                ci.HorizontalAlignment = (HorizontalAlignment)ValueTable.Get(5432);
                ci.VerticalAlignment = (VerticalAlignment)ValueTable.Get(5436);
                ci.VerticalContentAlignment = (VerticalAlignment)ValueTable.Get(5440);
                // The display name falls back to the family's own string when the name map has no
                // entry keyed by that string.
                string ffName = ff.ToString();
                if (FontCatalog.FamilyNamesByLanguage.ContainsKey(ff.ToString()))
                {
                    ffName = FontCatalog.FamilyNamesByLanguage[ff.ToString()];
                }
                ci.Content = ffName;
                this.modeComboBox.Items.Add(ci);
            }

            // Pages are added in the order the loader returns them, and each one is wrapped with
            // the same width, height and margin.
            List<ImageSeries> pages = PageLoader.LoadPages();
            foreach (ImageSeries pm in pages)
            {
                ItemViewModel p = new ItemViewModel(pm);
                p.Width = ValueTable.GetDouble(5444);
                p.Height = ValueTable.GetDouble(5452);
                p.Margin = new Thickness(ValueTable.GetDouble(5460));
                this.deviceList.Items.Add(p);
            }

            // The channel and settings lists below are built the same way, each with its own size
            // and margin values.
            List<CornerHandle> headersList = LayoutBuilder.CreateStandardLayouts();
            foreach (CornerHandle hm in headersList)
            {
                ItemViewModel p = new ItemViewModel(hm);
                p.Width = ValueTable.GetDouble(5468);
                p.Height = ValueTable.GetDouble(5476);
                p.Margin = new Thickness(ValueTable.GetDouble(5484));
                this.channelList.Items.Add(p);
            }

            List<ShapeLayer> footersList = LayoutBuilder.CreateCompactLayouts();
            foreach (ShapeLayer fm in footersList)
            {
                ItemViewModel p = new ItemViewModel(fm);
                p.Width = ValueTable.GetDouble(5492);
                p.Height = ValueTable.GetDouble(5500);
                p.Margin = new Thickness(ValueTable.GetDouble(5508));
                this.settingsList.Items.Add(p);
            }

            // Each of these five lists keeps its controls in the order they are added here.
            this.actionButtons = new List<Button>();
            this.actionButtons.Add(this.BorderColorButton);
            this.actionButtons.Add(this.FillColorButton);
            this.actionButtons.Add(this.ShadowColorButton);
            this.actionButtons.Add(this.GlowColorButton);
            this.actionButtons.Add(this.OutlineColorButton);

            this.indicators = new List<Rectangle>();
            this.indicators.Add(this.gainIndicator);
            this.indicators.Add(this.offsetIndicator);
            this.indicators.Add(this.thresholdIndicator);
            this.indicators.Add(this.levelIndicator);
            this.indicators.Add(this.rateIndicator);

            this.sliders = new List<Slider>();
            this.sliders.Add(this.OpacitySlider);
            this.sliders.Add(this.RotationSlider);
            this.sliders.Add(this.ScaleSlider);
            this.sliders.Add(this.SpacingSlider);
            this.sliders.Add(this.BlurSlider);

            this.valueLabels = new List<Label>();
            this.valueLabels.Add(this.modeLabel);
            this.valueLabels.Add(this.volumeLabel);
            this.valueLabels.Add(this.balanceLabel);
            this.valueLabels.Add(this.brightnessLabel);
            this.valueLabels.Add(this.contrastLabel);

            this.titleLabels = new List<Label>();
            this.titleLabels.Add(this.thresholdLabel);
            this.titleLabels.Add(this.gainLabel);
            this.titleLabels.Add(this.offsetLabel);
            this.titleLabels.Add(this.levelLabel);
            this.titleLabels.Add(this.rateLabel);

            this.drawingCanvas.ParentWindow = this;

            // The same resolved key is looked up again on the next line. When the property is
            // absent, no file is opened.
            if (Application.Current.Properties[ResourceStrings.Resolve(6586)] != null)
            {
                string softkeys = Convert.ToString(Application.Current.Properties[ResourceStrings.Resolve(6586)]);
                if (softkeys != null)
                {
                    try
                    {
                        // Anything that throws in this block is logged and thrown again, so the
                        // window is never built. That includes a file that can't be read and a
                        // parsed dictionary that lacks either key read below.
                        byte[] data = System.IO.File.ReadAllBytes(softkeys);
                        // A null result counts as success: the file path becomes customTitle. A
                        // non-null result is read as message text and caption.
                        Dictionary<string, string> obj = this.viewModel.ParseArchive(data);
                        if (obj == null)
                        {
                            this.customTitle = softkeys;
                        }
                        else
                        {
                            // The project read so far is dropped, so the window opens empty.
                            this.viewModel = new Document();
                            // The first lookup supplies the message text and the second supplies
                            // the caption, in the order MessageBox.Show takes them.
                            MessageBox.Show(obj[ResourceStrings.Resolve(17999)], obj[ResourceStrings.Resolve(18060)], (MessageBoxButton)ValueTable.Get(5516), (MessageBoxImage)ValueTable.Get(5520));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(Convert.ToString(ex));
                        // Throwing here makes the constructor fail, so no window is returned to
                        // the caller.
                        throw ex;
                    }
                }
            }

            // These three calls run after the optional load, so they work on whichever document
            // ends up in viewModel.
            this.RefreshImageList();
            this.ApplyConfiguration();
            this.ShowInfoMessage();
        }

        private void CheckForUpdates_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (this.isBusy) {
                return;
            }
            // The table value is passed as fromMenu, which lets a click bypass the interval check
            // below.
            this.CheckForUpdates(ValueTable.Get(876) != 0);
        }

        public void CheckForUpdates(bool fromMenu) {
            // The argument is kept in a field so that it outlasts this call.
            autoRefresh = fromMenu;
            if (!viewModel.hasChanges) {
                bool checkUpdate = ValueTable.Get(880) != 0;
                // time2 uses the days, hours, minutes, seconds TimeSpan constructor. CompareTo
                // returns a negative number, zero or a positive number, and that result is
                // compared with a table value to decide whether checkUpdate is overwritten.
                TimeSpan time1 = UpdateStateResetter.GetTimeSinceLastCheck();
                TimeSpan time2 = new TimeSpan(ValueTable.Get(884), ValueTable.Get(888), ValueTable.Get(892), ValueTable.Get(896));
                if (time1.CompareTo(time2) > ValueTable.Get(900))
                {
                    checkUpdate = ValueTable.Get(904) != 0;
                }
                // The request goes out when the user asked for it or the interval has elapsed. It
                // never goes out while there are unsaved changes.
                if (autoRefresh | checkUpdate)
                {
                    try
                    {
                        // DownloadDataAsync returns at once. The catch only sees errors raised
                        // while starting the request, because errors during the transfer reach the
                        // completion handler through its event arguments.
                        WebClient wc = new WebClient();
                        wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(DownloadAppcastDataCompleted);
                        wc.DownloadDataAsync(new Uri(ResourceStrings.Resolve(6717)));
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(ResourceStrings.Resolve(6931));
                        Logger.Write(Convert.ToString(ex));
                    }
                }
            }
            else if (viewModel.hasChanges && autoRefresh)
            {
                string caption = ResourceStrings.Resolve(6970);
                string message = ResourceStrings.Resolve(6979);
                MessageBoxButton button = (MessageBoxButton)ValueTable.Get(908);
                MessageBoxImage icon = (MessageBoxImage)ValueTable.Get(912);
                MessageBoxResult result;
                // The dialog tells the user that the check was not made because of pending
                // changes.
                result = MessageBox.Show(message, caption, button, icon);
            }
        }
    }
}
