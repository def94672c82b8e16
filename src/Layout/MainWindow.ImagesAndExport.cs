namespace Layout {
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;

public partial class MainWindow : Window {
    private RenderTargetBitmap RenderPage(int width, int height, BackgroundWorker worker) {
        // Two paths: below this DPI the page is drawn straight at the chosen DPI; otherwise it is
        // drawn at full pixel size and then rescaled.
        if (viewModel.options.Dpi < ValueTable.Get(1092)) {
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, viewModel.options.Dpi, viewModel.options.Dpi, PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            // The logical size is the pixel size scaled by a ratio over Dpi, which offsets the
            // bitmap's own DPI scaling so the drawing fills width by height pixels; doubling Dpi
            // halves the logical size.
            viewModel.Render(visual, width * (ValueTable.GetDouble(1096) / viewModel.options.Dpi), height * (ValueTable.GetDouble(1104) / viewModel.options.Dpi), ValueTable.Get(1112) != 0, ValueTable.GetDouble(1116), ValueTable.GetDouble(1124), worker);
            bitmap.Render(visual);
            return bitmap;
        }
        DrawingVisual pageVisual = new DrawingVisual();
        viewModel.Render(pageVisual, width, height, ValueTable.Get(1132) != 0, ValueTable.GetDouble(1136), ValueTable.GetDouble(1144), worker);
        RenderTargetBitmap pageBitmap = new RenderTargetBitmap(width, height, ValueTable.GetDouble(1152), ValueTable.GetDouble(1160), PixelFormats.Pbgra32);
        pageBitmap.Render(pageVisual);
        // At this DPI the full-size bitmap is already correct, so the second render pass is
        // skipped.
        if (viewModel.options.Dpi == ValueTable.Get(1168)) {
            return pageBitmap;
        }
        RenderTargetBitmap scaledBitmap = new RenderTargetBitmap(width, height, viewModel.options.Dpi, viewModel.options.Dpi, PixelFormats.Pbgra32);
        DrawingVisual scaledVisual = new DrawingVisual();
        using (DrawingContext context = scaledVisual.RenderOpen()) {
            // The scale transform maps the full-size page image back into the pixel area of a
            // bitmap tagged with the chosen DPI.
            context.PushTransform(new ScaleTransform(ValueTable.GetDouble(1172) / viewModel.options.Dpi, ValueTable.GetDouble(1180) / viewModel.options.Dpi));
            context.DrawImage(pageBitmap, new Rect(ValueTable.GetDouble(1188), ValueTable.GetDouble(1196), width, height));
        }
        scaledBitmap.Render(scaledVisual);
        return scaledBitmap;
    }
    public BitmapEncoder RenderEncoder(String format, double scale, int width, int height, bool includeMetadata) {
        Logger.Trace();
        RenderTargetBitmap bitmap = RenderPage(width, height, null);
        return CreateEncoder(bitmap, scale, format, includeMetadata);
    }
    public BitmapEncoder CreateEncoder(RenderTargetBitmap bitmap, double scale, String format, bool includeMetadata) {
        BitmapEncoder encoder = null;
        BitmapMetadata metadata = null;
        // Format must match one of the three names below; otherwise encoder stays null when the
        // frame is added.
        if (format.Equals(ResourceStrings.Resolve(8601))) {
            encoder = new JpegBitmapEncoder();
            // The int cast truncates toward zero. Results below the floor are replaced; no upper
            // bound is applied here.
            int quality = (int)(ValueTable.GetDouble(1204) * scale);
            if (quality < ValueTable.Get(1212)) {
                quality = ValueTable.Get(1216);
            }
            ((JpegBitmapEncoder)encoder).QualityLevel = quality;
            metadata = new BitmapMetadata(ResourceStrings.Resolve(8624));
            metadata.ApplicationName = ResourceStrings.Resolve(8631);
            metadata.Copyright = ResourceStrings.Resolve(8684);
            metadata.Title = ResourceStrings.Resolve(8684);
            metadata.Comment = ResourceStrings.Resolve(8684);
            metadata.Author = new ReadOnlyCollection<String>(new List<String> { ResourceStrings.Resolve(2474) });
        }
        else if (format.Equals(ResourceStrings.Resolve(8761))) {
            encoder = new PngBitmapEncoder();
            metadata = new BitmapMetadata(ResourceStrings.Resolve(8782));
        }
        else if (format.Equals(ResourceStrings.Resolve(8789))) {
            encoder = new TiffBitmapEncoder();
            ((TiffBitmapEncoder)encoder).Compression = (TiffCompressOption)ValueTable.Get(1220);
            metadata = new BitmapMetadata(ResourceStrings.Resolve(8814));
            metadata.ApplicationName = ResourceStrings.Resolve(8631);
            metadata.Copyright = ResourceStrings.Resolve(8684);
            metadata.Title = ResourceStrings.Resolve(8684);
            metadata.Comment = ResourceStrings.Resolve(8684);
            metadata.Author = new ReadOnlyCollection<String>(new List<String> { ResourceStrings.Resolve(2474) });
        }
        var colorContext = new ColorContext(PixelFormats.Pbgra32);
        var colorContexts = new List<ColorContext>();
        colorContexts.Add(colorContext);
        // Metadata is always built for its format but is only attached when includeMetadata is
        // true.
        if (!includeMetadata) {
            metadata = null;
        }
        BitmapFrame frame = BitmapFrame.Create(bitmap, null, metadata, new ReadOnlyCollection<ColorContext>(colorContexts));
        encoder.Frames.Add(frame);
        Logger.Trace();
        return encoder;
    }
    public void AddImages(String[] paths) {
        ImportContext context = new ImportContext();
        context.Owner = this;
        context.Paths = paths;
        SetBusyState(ValueTable.Get(1224) != 0, ValueTable.Get(1228) != 0, ResourceStrings.Resolve(8823));
        SetStatusMessage(ResourceStrings.Resolve(8886));
        context.Worker = new BackgroundWorker();
        // ReportProgress throws unless this flag is true.
        context.Worker.WorkerReportsProgress = ValueTable.Get(1232) != 0;
        context.Worker.ProgressChanged += new ProgressChangedEventHandler(AddImagesWorker_ProgressChanged);
        context.Worker.DoWork += new DoWorkEventHandler(context.LoadThumbnails);
        // BackgroundWorker raises this on the thread that called RunWorkerAsync, so controls can
        // be updated here. The list is rebuilt before configuration is applied and the canvas
        // redrawn.
        context.Worker.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs args) => {
            BeginStatusUpdate(null);
            RefreshImageList();
            ApplyConfiguration();
            drawingCanvas.InvalidateVisual();
        };
        context.Worker.RunWorkerAsync();
    }
    private void AddImagesWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e) {
        statusLabel.Content = @"" + ResourceStrings.Resolve(8886) + e.ProgressPercentage;
    }
    public void ShowAbout() {
        MessageBoxResult result = System.Windows.MessageBox.Show(ResourceStrings.Resolve(8923), ResourceStrings.Resolve(9006), (MessageBoxButton)ValueTable.Get(1236), (MessageBoxImage)ValueTable.Get(1240));
    }
    private void OpeningFileAddImagesWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e) {
        statusLabel.Content = @"" + ResourceStrings.Resolve(9053) + e.ProgressPercentage;
    }
    public String SaveImage(int width, int height) {
        Logger.Trace();
        String format = GetImageFormat(customTitle);
        if (format.Equals(ResourceStrings.Resolve(9108))) {
            format = ResourceStrings.Resolve(8601);
        }
        // A new GUID per call gives every export its own file name in the temp subfolder.
        String fileName = Path.Combine(Path.GetTempPath(), ResourceStrings.Resolve(9231), Guid.NewGuid().ToString());
        String extension = null;
        if (format.Equals(ResourceStrings.Resolve(8601))) {
            extension = ResourceStrings.Resolve(9306);
        }
        else if (format.Equals(ResourceStrings.Resolve(8761))) {
            extension = ResourceStrings.Resolve(9315);
        }
        else if (format.Equals(ResourceStrings.Resolve(8789))) {
            extension = ResourceStrings.Resolve(9324);
        }
        // If no format matched, extension is null and the name is left without an extension.
        fileName = fileName + extension;
        FileStream stream = null;
        Boolean saved = ValueTable.Get(1244) != 0;
        // Any failure while rendering, opening or encoding is caught, so callers get null instead
        // of an exception.
        try {
            var encoder = RenderEncoder(format, ValueTable.GetDouble(1248), width, height, ValueTable.Get(1256) != 0);
            stream = new FileStream(fileName, (FileMode)ValueTable.Get(1260));
            encoder.Save(stream);
            saved = ValueTable.Get(1264) != 0;
        }
        catch (Exception) {
            saved = ValueTable.Get(1268) != 0;
        }
        finally {
            if (stream != null) {
                stream.Close();
            }
        }
        Logger.Trace();
        // Callers must check for null before using the path.
        return saved ? fileName : null;
    }
    private void RefreshImageList() {
        // Cleared first so repeated refreshes do not duplicate entries; only the keys of paths are
        // shown.
        imageBrowser.Items.Clear();
        foreach (KeyValuePair<String, String> entry in viewModel.paths) {
            int index = imageBrowser.Items.Add(entry.Key);
        }
    }
    private void imageBrowser_Drop(Object sender, System.Windows.DragEventArgs e) {
        if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop)) {
            // FileDrop data is an array of paths; anything else, or an empty drop, is ignored.
            var dropped = e.Data.GetData(System.Windows.DataFormats.FileDrop, ValueTable.Get(1272) != 0);
            String[] files = dropped as String[];
            if (files != null && files.Length > 0) AddImages(files);
        }
    }
    private void imageBrowser_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e) {
        // Keys are ignored while a background operation is running.
        if (isBusy) return;
        if ((int)e.Key == ValueTable.Get(1308)) {
            DeleteCommand_Executed(null, null);
            e.Handled = ValueTable.Get(1312) != 0;
        }
    }
    private void SetProject(Document project) {
        viewModel = project;
        RefreshImageList();
        ApplyConfiguration();
        drawingCanvas.InvalidateVisual();
    }
    private void OnSelectionChanged(ChartRenderer renderer) {
        // The renderer is stored only when there is a current page to replace.
        if (viewModel.CurrentPage != null) {
            viewModel.pages[viewModel.pageIndex] = renderer;
            RefreshImageList();
            ApplyConfiguration();
            drawingCanvas.InvalidateVisual();
        }
    }
}
}
