using ColorPickerControl;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace App
{
    public partial class MainWindow : Window
    {
        // The option tabs are counted in the order of MainWindow.xaml: pictures 0, grids 1, shapes
        // 2, frames 3, text 4, opacity 5, grid spacing 6, background 7, shape settings 8.

        private void showPicturesTabAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 0;
        }

        private void showGridsTabAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 1;
        }

        private void showShapesTabAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 2;
        }

        private void showPictureFramesTabViewAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 3;
        }

        private void showAddTextTabAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 4;
        }

        private void gridSpacingButtonClickedAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 6;
        }

        private void selectPageBackgroundTabAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 7;
        }

        private void showAdditionalSettingsTabViewAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OptionsTabs.SelectedIndex = 8;
        }

        /* ============================================================================================================ */

        // Item i of ImageBrowser is the picture document.ImageIds[i] (RefreshImageList lists the
        // pictures in that order).

        private void picturesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (ImageBrowser.SelectedIndex >= 0)
            {
                captureAndReflectAllUndoRedo(true, false, "picturesListBox_MouseDoubleClick");

                // The picture goes to the centre of the page at a quarter of its width (see
                // DrawingSheet.AddImage).
                Rect pageRect = FitToAspect(new Rect(0, 0, Canvas.ActualWidth, Canvas.ActualHeight));
                document.AddImageToPage(document.ImageIds[ImageBrowser.SelectedIndex], pageRect.Width, pageRect.Height);

                RefreshView();

                Canvas.InvalidateVisual();
                Canvas.Focus();
            }
        }

        private void listBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            ListBox list = (ListBox)sender;

            if (list.SelectedIndex >= 0)
            {
                captureAndReflectAllUndoRedo(true, false, "listBox_MouseDoubleClick");

                // A copy is placed, so the template in the list stays as it is. It goes to the
                // centre of the page.
                DrawingObject element = ((ThumbnailItem)list.SelectedItem).Item.Clone();
                Rect pageRect = FitToAspect(new Rect(0, 0, Canvas.ActualWidth, Canvas.ActualHeight));
                document.PlaceElement(element, new Vector2D(0.5 * pageRect.Width, 0.5 * pageRect.Height), pageRect.Width, pageRect.Height);

                RefreshView();

                Canvas.InvalidateVisual();
                Canvas.Focus();
            }
        }

        // Drag and drop from the lists to the canvas. The payload is a string "kind|index": kind
        // is "picture" (ImageBrowser), "grid" (clipartList), "shape" (templateList) or "frame"
        // (imageList), index the selected index in that list. HandleCanvasDrop reads it back.

        private void imageBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            StartListDrag(ImageBrowser, "picture", e);
        }

        private void gridsBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            StartListDrag(clipartList, "grid", e);
        }

        private void shapesBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            StartListDrag(templateList, "shape", e);
        }

        private void imageFramesBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            StartListDrag(imageList, "frame", e);
        }

        private void StartListDrag(ListBox list, string kind, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && list.SelectedIndex >= 0)
            {
                DragDrop.DoDragDrop(list, kind + "|" + list.SelectedIndex, DragDropEffects.Copy);
            }
        }

        /**
         * Places a dropped list item on the current page. data is the dragged string (see
         * StartListDrag); pagePoint is the drop point in page coordinates (pixels of the fitted
         * page, Y up, as DrawingSheet.OnMouseDown receives them); pageWidth and pageHeight are the
         * size of the fitted page. A picture dropped on a grid cell or a frame fills it; anything
         * else is placed centred on the drop point.
         */
        public void HandleCanvasDrop(object data, Vector2D pagePoint, double pageWidth, double pageHeight)
        {
            if (isInputLocked)
            {
                return;
            }

            // Other text dragged onto the canvas is ignored.
            string payload = data as string;

            if (payload == null)
            {
                return;
            }

            string[] parts = payload.Split('|');
            int index;

            if (parts.Length != 2 || !int.TryParse(parts[1], out index))
            {
                return;
            }

            ListBox templates = null;

            if (parts[0] == "grid")
            {
                templates = clipartList;
            }
            else if (parts[0] == "shape")
            {
                templates = templateList;
            }
            else if (parts[0] == "frame")
            {
                templates = imageList;
            }
            else if (parts[0] != "picture")
            {
                return;
            }

            captureAndReflectAllUndoRedo(true, false, "HandleCanvasDrop");

            if (templates == null)
            {
                document.PlaceImage(document.ImageIds[index], pagePoint, pageWidth, pageHeight);
            }
            else
            {
                DrawingObject element = ((ThumbnailItem)templates.Items[index]).Item.Clone();
                document.PlaceElement(element, pagePoint, pageWidth, pageHeight);
            }

            RefreshView();

            Canvas.InvalidateVisual();
            Canvas.Focus();
        }

        /* ============================================================================================================ */

        // Shape and frame settings. The five swatches show the colours of the selected style and
        // the five sliders its parameters, each in the order of GetStyleColorKeys and
        // GetStyleParameterKeys.

        /**
         * The style of the selected shape or frame; null when the selection is not one of these.
         */
        private ShapeStyle GetSelectedStyle()
        {
            DrawingObject shape = document.CurrentPage.SelectedShape;

            if (shape != null)
            {
                if (shape.Kind == BlendMode.Lighten)
                {
                    return ((ChartSeries)shape).Border;
                }
                else if (shape.Kind == BlendMode.Darken)
                {
                    return ((PlainFrame)shape).Border;
                }
            }

            return null;
        }

        private List<string> GetStyleColorKeys(ShapeStyle style)
        {
            // Sorted by ordinal, so a swatch names the same colour whatever the dictionary order
            // and the culture.
            List<string> keys = style.Colors.Keys.ToList();
            keys.Sort(StringComparer.Ordinal);

            return keys;
        }

        private List<string> GetStyleParameterKeys(ShapeStyle style)
        {
            List<string> keys = style.Parameters.Keys.ToList();
            keys.Sort(StringComparer.Ordinal);

            return keys;
        }

        /**
         * Fills the swatches and sliders from the style and hides those the style does not use
         * (all of them for null). Called while isInputLocked is set, so the sliders' ValueChanged
         * changes nothing.
         */
        private void ShowShapeSettings(ShapeStyle style)
        {
            List<string> colorKeys = new List<string>();
            List<string> parameterKeys = new List<string>();

            if (style != null)
            {
                colorKeys = GetStyleColorKeys(style);
                parameterKeys = GetStyleParameterKeys(style);
            }

            // swatchLabels[i] is the caption above swatch i.
            for (int i = 0; i < swatchButtons.Count; i++)
            {
                if (i < colorKeys.Count)
                {
                    string key = colorKeys[i];

                    swatchRectangles[i].Fill = new SolidColorBrush(style.Colors[key].MediaColor);
                    swatchLabels[i].Content = style.LocalizedNames.ContainsKey(key) ? style.LocalizedNames[key] : key;

                    swatchButtons[i].Visibility = Visibility.Visible;
                    swatchLabels[i].Visibility = Visibility.Visible;
                }
                else
                {
                    swatchButtons[i].Visibility = Visibility.Collapsed;
                    swatchLabels[i].Visibility = Visibility.Collapsed;
                }
            }

            // sliderLabels[i] is the caption above slider i. An integer parameter moves in
            // whole steps.
            for (int i = 0; i < adjustmentSliders.Count; i++)
            {
                if (i < parameterKeys.Count)
                {
                    Measurement parameter = style.Parameters[parameterKeys[i]];

                    adjustmentSliders[i].Minimum = parameter.Minimum;
                    adjustmentSliders[i].Maximum = parameter.Maximum;
                    adjustmentSliders[i].Value = parameter.Value;
                    adjustmentSliders[i].TickFrequency = 1;
                    adjustmentSliders[i].IsSnapToTickEnabled = parameter.IsInteger;
                    sliderLabels[i].Content = parameter.Label;

                    adjustmentSliders[i].Visibility = Visibility.Visible;
                    sliderLabels[i].Visibility = Visibility.Visible;
                }
                else
                {
                    adjustmentSliders[i].Visibility = Visibility.Collapsed;
                    sliderLabels[i].Visibility = Visibility.Collapsed;
                }
            }
        }

        private void additionalColorPickerAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            ShapeStyle style = GetSelectedStyle();

            if (style != null)
            {
                int index = swatchButtons.IndexOf((Button)sender);
                string key = GetStyleColorKeys(style)[index];

                ColorPickerDialog picker = new ColorPickerDialog();
                picker.StartingColor = style.Colors[key].MediaColor;
                picker.Owner = this;
                bool? resultPick = picker.ShowDialog();

                // Cancelling the picker leaves no undo step.
                if (resultPick == true)
                {
                    captureAndReflectAllUndoRedo(true, false, "additionalColorPickerAction");

                    // A new colour object, not a change to the old one: cloned styles share their
                    // colour objects.
                    Color clr = picker.SelectedColor;
                    style.Colors[key] = new NormalizedColor((clr.R / 255.0), (clr.G / 255.0), (clr.B / 255.0), 1.0);
                    swatchRectangles[index].Fill = new SolidColorBrush(clr);

                    RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void additionalSliderAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isInputLocked)
            {
                return;
            }

            ShapeStyle style = GetSelectedStyle();

            if (style != null)
            {
                int index = adjustmentSliders.IndexOf((Slider)sender);
                string key = GetStyleParameterKeys(style)[index];

                // Each slider change records its own undo entry, as the opacity slider does.
                captureAndReflectAllUndoRedo(true, false, "additionalSliderAction");
                style.Parameters[key].Value = ((Slider)sender).Value;

                Canvas.InvalidateVisual();
            }
        }

        private void changeGridSpacingAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isInputLocked)
            {
                return;
            }

            DrawingObject shape = document.CurrentPage.SelectedShape;

            if (shape != null && shape.Kind == BlendMode.Overlay)
            {
                captureAndReflectAllUndoRedo(true, false, "changeGridSpacingAction");
                ((GridLayout)shape).spacing = shadowSlider.Value;

                Canvas.InvalidateVisual();
            }
        }

        /* ============================================================================================================ */

        private void changeBackgroundColorAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            ColorPickerDialog picker = new ColorPickerDialog();
            picker.StartingColor = document.CurrentPage.BackgroundColor.MediaColor;
            picker.Owner = this;
            bool? resultPick = picker.ShowDialog();

            if (resultPick == true)
            {
                captureAndReflectAllUndoRedo(true, false, "changeBackgroundColorAction");

                // The page colour is drawn with BackgroundOpacity as its alpha.
                Color clr = picker.SelectedColor;
                document.CurrentPage.BackgroundColor = new NormalizedColor((clr.R / 255.0), (clr.G / 255.0), (clr.B / 255.0), 1.0);
                primaryColorSwatch.Fill = new SolidColorBrush(clr);

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void changeBackgroundOpacityAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isInputLocked)
            {
                return;
            }

            captureAndReflectAllUndoRedo(true, false, "changeBackgroundOpacityAction");
            document.CurrentPage.BackgroundOpacity = blurSlider.Value;

            Canvas.InvalidateVisual();
        }

        /* ============================================================================================================ */

        // Crop: BeginCrop keeps a copy of the selected object (CropSnapshot) and turns to crop
        // mode, where dragging changes the object itself. OK keeps the changes
        // (MarkSingleSelected); CancelCrop copies the saved copy back onto the object.

        private void startCrop(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.Selection == QualityLevel.Low)
            {
                captureAndReflectAllUndoRedo(true, false, "startCrop");

                document.CurrentPage.BeginCrop();

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void cropOk(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.Selection == QualityLevel.High)
            {
                // The copy kept to go back to is no longer needed once the crop is kept.
                document.CurrentPage.MarkSingleSelected();
                document.CurrentPage.CropSnapshot = null;

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void cropCancel(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.Selection == QualityLevel.High)
            {
                document.CurrentPage.CancelCrop();

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        /* ============================================================================================================ */

        private void unlockSelectedItemAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.SelectedShape != null)
            {
                captureAndReflectAllUndoRedo(true, false, "unlockSelectedItemAction");

                // Unlike locking, the selection stays.
                document.CurrentPage.SelectedShape.IsLocked = false;

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void lockAllButSelectedItemAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (document.CurrentPage.SelectedIndices.Count > 0)
            {
                captureAndReflectAllUndoRedo(true, false, "lockAllButSelectedItemAction");

                // The selected objects stay unlocked and selected.
                for (int i = 0; i < document.CurrentPage.Shapes.Count; i++)
                {
                    document.CurrentPage.Shapes[i].IsLocked = !document.CurrentPage.SelectedIndices.Contains(i);
                }

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void lockAllAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            captureAndReflectAllUndoRedo(true, false, "lockAllAction");

            foreach (DrawingObject shape in document.CurrentPage.Shapes)
            {
                shape.IsLocked = true;
            }

            // As with locking the selected object, the selection is reset.
            document.CurrentPage.ClearSelection();

            RefreshView();

            Canvas.InvalidateVisual();
        }

        private void unlockAllAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            captureAndReflectAllUndoRedo(true, false, "unlockAllAction");

            foreach (DrawingObject shape in document.CurrentPage.Shapes)
            {
                shape.IsLocked = false;
            }

            RefreshView();

            Canvas.InvalidateVisual();
        }

        /* ============================================================================================================ */

        /**
         * Canvas keys: the arrows move the selection by 0.01 of the page (Y up), Delete removes it
         * as the delete button does.
         */
        private void onScreenDrawingView_KeyDown(object sender, KeyEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            if (e.Key == Key.Delete)
            {
                deleteSelectedImmidiately();
                e.Handled = true;

                return;
            }

            double dx = 0;
            double dy = 0;

            if (e.Key == Key.Left)
            {
                dx = -0.01;
            }
            else if (e.Key == Key.Right)
            {
                dx = 0.01;
            }
            else if (e.Key == Key.Up)
            {
                dy = 0.01;
            }
            else if (e.Key == Key.Down)
            {
                dy = -0.01;
            }
            else
            {
                return;
            }

            e.Handled = true;

            // As for deleting: one or several objects selected, and no handle being dragged.
            if (document.CurrentPage.SelectedIndices.Count > 0)
            {
                if (document.CurrentPage.Selection == QualityLevel.Low || document.CurrentPage.Selection == QualityLevel.Medium)
                {
                    if (document.CurrentPage.ActiveHandle == HitRegion.None)
                    {
                        // One undo entry for all the moved objects.
                        captureAndReflectAllUndoRedo(true, false, "onScreenDrawingView_KeyDown");

                        foreach (int index in document.CurrentPage.SelectedIndices)
                        {
                            document.CurrentPage.Shapes[index].CenterX += dx;
                            document.CurrentPage.Shapes[index].CenterY += dy;
                        }

                        RefreshView();

                        Canvas.InvalidateVisual();
                    }
                }
            }
        }

        /* ============================================================================================================ */

        // Text. The sizes are page pixels (TextBlockElement measures against the page's pixel
        // width), the unit of pointSizeBox. lineSpacingBox holds the style: 0 Normal, 1 Italic.
        // alignmentBox holds the weight: item i is FontWeightValue i + 1 (Thin 1 .. Black 9, the
        // hundreds of the OpenType weight that CodeFormatter.ToFontWeight maps).

        /**
         * A new text at the centre of the page, selected. The heading and body sizes are taken
         * from pointSizeBox's list; at the default 300 dpi they print at about 35 pt and 12 pt.
         */
        private void addHeadingTextAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            AddText("Heading", 144, "addHeadingTextAction");
        }

        private void addBodyTextAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            AddText("Body text", 48, "addBodyTextAction");
        }

        private void AddText(string content, double fontSize, string actionName)
        {
            captureAndReflectAllUndoRedo(true, false, actionName);

            TextBlockElement text = new TextBlockElement();
            text.Text = content;
            text.FontSize = fontSize;

            document.ClearSelection();
            document.CurrentPage.Shapes.Add(text);
            // Selects the last object, the new text.
            document.SelectLast();

            RefreshView();

            Canvas.InvalidateVisual();
            Canvas.Focus();
        }

        /**
         * The selected text, or null when the selection is not one text.
         */
        private TextBlockElement GetSelectedText()
        {
            DrawingObject shape = document.CurrentPage.SelectedShape;

            if (shape != null && shape.Kind == BlendMode.Screen)
            {
                return (TextBlockElement)shape;
            }

            return null;
        }

        /**
         * The name TextBlockElement.FontFamilyName keeps for a family of FontRegistry.FontFamilies:
         * a bundled font by its name without the path prefix, a system font by its Source.
         */
        private string GetFontFamilyName(FontFamily family)
        {
            if (FontRegistry.FamilyNameMap.ContainsKey(family.Source))
            {
                return FontRegistry.FamilyNameMap[family.Source];
            }

            return family.Source;
        }

        /**
         * Shows the text's values in the text tab. Called while isInputLocked is set, so the
         * controls' change events change nothing.
         */
        private void ShowTextSettings(TextBlockElement text)
        {
            hexInput.Text = text.Text;

            // -1 (nothing shown) for a family that is not installed, such as the default.
            fontFamilyBox.SelectedIndex = FontRegistry.FontFamilies.FindIndex(family => GetFontFamilyName(family) == text.FontFamilyName);
            lineSpacingBox.SelectedIndex = text.IsItalic ? 1 : 0;
            // Limited to 1..9 as CodeFormatter.ToFontWeight draws it.
            alignmentBox.SelectedIndex = Math.Min(9, Math.Max(1, text.FontWeightValue)) - 1;
            pointSizeBox.Text = text.FontSize.ToString("0.##", CultureInfo.CurrentCulture);
            previewRectangle.Fill = new SolidColorBrush(text.Color.MediaColor);

            alignLeftRadio.IsChecked = text.TextAlignMode == AlignmentMode.Left;
            alignCenterRadio.IsChecked = text.TextAlignMode == AlignmentMode.Center;
            alignRightRadio.IsChecked = text.TextAlignMode == AlignmentMode.Right;
            alignJustifyRadio.IsChecked = text.TextAlignMode == AlignmentMode.Justify;
        }

        private void contentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null)
            {
                // Each change of the box records its own undo entry. The view is not refreshed
                // here, as that would write the text back into the box being typed in.
                captureAndReflectAllUndoRedo(true, false, "contentTextBox_TextChanged");
                text.Text = hexInput.Text;

                Canvas.InvalidateVisual();
            }
        }

        private void changeFontFamilyAction(object sender, SelectionChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null && fontFamilyBox.SelectedIndex >= 0)
            {
                captureAndReflectAllUndoRedo(true, false, "changeFontFamilyAction");

                // Item i of fontFamilyBox is FontRegistry.FontFamilies[i] (see the constructor).
                text.FontFamilyName = GetFontFamilyName(FontRegistry.FontFamilies[fontFamilyBox.SelectedIndex]);

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void changeFontStyleAction(object sender, SelectionChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null && lineSpacingBox.SelectedIndex >= 0)
            {
                captureAndReflectAllUndoRedo(true, false, "changeFontStyleAction");
                text.IsItalic = lineSpacingBox.SelectedIndex == 1;

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        private void changeFontWeightAction(object sender, SelectionChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null && alignmentBox.SelectedIndex >= 0)
            {
                captureAndReflectAllUndoRedo(true, false, "changeFontWeightAction");
                text.FontWeightValue = alignmentBox.SelectedIndex + 1;

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }

        /**
         * Follows the editable size box as it is typed or picked from the list. A size that is not
         * a number, or not above zero, leaves the text as it was.
         */
        private void changeFontSizeAction(object sender, TextChangedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null)
            {
                double size;

                if (double.TryParse(pointSizeBox.Text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out size) && size > 0 && size != text.FontSize)
                {
                    // Not refreshed here, as that would write the size back into the box being
                    // typed in.
                    captureAndReflectAllUndoRedo(true, false, "changeFontSizeAction");
                    text.FontSize = size;

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void changeTextColorAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null)
            {
                ColorPickerDialog picker = new ColorPickerDialog();
                picker.StartingColor = text.Color.MediaColor;
                picker.Owner = this;
                bool? resultPick = picker.ShowDialog();

                if (resultPick == true)
                {
                    captureAndReflectAllUndoRedo(true, false, "changeTextColorAction");

                    Color clr = picker.SelectedColor;
                    text.Color = new NormalizedColor((clr.R / 255.0), (clr.G / 255.0), (clr.B / 255.0), 1.0);
                    previewRectangle.Fill = new SolidColorBrush(clr);

                    RefreshView();

                    Canvas.InvalidateVisual();
                }
            }
        }

        private void changeTextAlignmentAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            TextBlockElement text = GetSelectedText();

            if (text != null)
            {
                captureAndReflectAllUndoRedo(true, false, "changeTextAlignmentAction");

                if (sender == alignLeftRadio)
                {
                    text.TextAlignMode = AlignmentMode.Left;
                }
                else if (sender == alignCenterRadio)
                {
                    text.TextAlignMode = AlignmentMode.Center;
                }
                else if (sender == alignRightRadio)
                {
                    text.TextAlignMode = AlignmentMode.Right;
                }
                else if (sender == alignJustifyRadio)
                {
                    text.TextAlignMode = AlignmentMode.Justify;
                }

                RefreshView();

                Canvas.InvalidateVisual();
            }
        }
    }
}
