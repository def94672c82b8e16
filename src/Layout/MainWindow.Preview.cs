using ColorPickerControl;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    public partial class MainWindow : Window
    {
        private void gridColorPickerClickedAction(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while isBusy is set, including while ApplyConfiguration refreshes
            // the controls.
            if (isBusy)
            {
                return;
            }

            if (viewModel.CurrentPage.SelectedElement != null)
            {
                // Only this kind of element is cast to ImageSeries below; the cast would throw for
                // any other kind.
                if ((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(1340))
                {
                    var dialog = new ColorPickerDialog();
                    var selectedImage = (ImageSeries)viewModel.CurrentPage.SelectedElement;
                    if (selectedImage.HighlightedItem.FillColor != null)
                    {
                        dialog.SetCurrentColor(selectedImage.HighlightedItem.FillColor.MediaColor);
                    }
                    else
                    {
                        dialog.SetCurrentColor(new RgbaColor(ValueTable.GetDouble(1344), ValueTable.GetDouble(1352), ValueTable.GetDouble(1360), ValueTable.GetDouble(1368)).MediaColor);
                    }

                    dialog.Owner = this;

                    var dialogResult = dialog.ShowDialog();
                    // A null or false result means the dialog was cancelled, and the item is left
                    // unchanged.
                    if (dialogResult != null)
                    {
                        if (dialogResult.GetValueOrDefault(false))
                        {
                            // Runs before the fill color is replaced, so it sees the previous
                            // state.
                            UpdateWorkbenchAndControlValue(ValueTable.Get(1376) != 0, ValueTable.Get(1380) != 0, ResourceStrings.Resolve(9623));

                            var clickedColor = dialog.Color;
                            // The picked alpha is dropped; alpha always comes from the table
                            // value.
                            selectedImage.HighlightedItem.FillColor = new RgbaColor(clickedColor.R / ValueTable.GetDouble(1384), clickedColor.G / ValueTable.GetDouble(1392), clickedColor.B / ValueTable.GetDouble(1400), ValueTable.GetDouble(1408));
                            selectedImage.HighlightedItem.ViewState = new ImageViewState();
                            ColorSwatch2.Fill = new SolidColorBrush(clickedColor);

                            ApplyConfiguration();
                            drawingCanvas.InvalidateVisual();
                        }
                    }
                }
            }
        }

        public Rect ComputeViewport(Rect source)
        {
            var originalWidth = viewModel.options.DesignWidth;
            var originalHeight = viewModel.options.DesignHeight;

            Point originalPoint;
            Size OriginalSize;

            // Compares aspect ratios: a relatively wider design fills the width and is centred
            // vertically, otherwise it fills the height. For example, a 200x100 design in a
            // 400x400 area gives size 400x200 at (0, 100).
            if (originalHeight / originalWidth < source.Height / source.Width)
            {
                OriginalSize = new Size(source.Width, source.Width / originalWidth * originalHeight);
                originalPoint = new Point(0, (source.Height - OriginalSize.Height) / 2);
            }
            else
            {
                OriginalSize = new Size(source.Height / originalHeight * originalWidth, source.Height);
                originalPoint = new Point((source.Width - OriginalSize.Width) / 2, 0);
            }
            return new Rect(originalPoint.X, originalPoint.Y, OriginalSize.Width, OriginalSize.Height);
        }

        public void RenderPreview(VisualCollection drawingVisuals, double width, double height)
        {
            // Clearing first keeps earlier previews from stacking up.
            drawingVisuals.Clear();

            DrawingVisual gridVisual = new DrawingVisual();
            gridVisual.Clip = new RectangleGeometry(new Rect(0, 0, width, height));

            // Calculate original rectangle
            Rect originalRect = ComputeViewport(new Rect(0, 0, width, height));

            // Create original ContainerVisual
            ContainerVisual OriginalContainerVisual = new ContainerVisual();
            // The offset centres the fitted design inside the preview area.
            OriginalContainerVisual.Offset = new Vector(originalRect.X, originalRect.Y);

            // Create original design container visual
            ContainerVisual containerVisual = new ContainerVisual();
            viewModel.Render(containerVisual, originalRect.Width, originalRect.Height, ValueTable.Get(1480) != 0, ValueTable.GetDouble(1484), ValueTable.GetDouble(1492), null);

            // Add design canvas visual to original container visual
            OriginalContainerVisual.Children.Add(containerVisual);

            gridVisual.Children.Add(OriginalContainerVisual);

            // Add gridVisual to media container
            drawingVisuals.Add(gridVisual);
        }

        public void ApplyConfiguration()
        {
            isBusy = ValueTable.Get(1500) != 0;
            RefreshControlStates();
            UpdatePropertyPanels();
            BuildLayerList();
            if (hasPendingUpdate)
            {
                // isBusy is reassigned only when hasPendingUpdate is set; otherwise it keeps the
                // value from the first assignment.
                isBusy = ValueTable.Get(1504) != 0;
            }
        }
    }
}
