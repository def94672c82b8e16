/*
 * Handles the window's editing controls for the selected element on the current page, and the two
 * buttons that add new text elements. Each handler first returns when isBusy is set. Handlers that
 * edit an existing element then compare the selected element's Kind with table values before
 * casting it. Every change is preceded by SaveUndoState and followed by
 * drawingCanvas.InvalidateVisual, with BuildLayerList for edits and ApplyConfiguration for
 * additions. The colour and slider handlers find their target by position in a shape's dictionary
 * keys sorted as strings, so each control's index depends on that key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using ColorPickerControl;

namespace Layout
{
    public partial class MainWindow : Window, IComponentConnector
    {
        /// <summary>
        /// Opens a colour dialog for one colour attribute of the selected shape, chosen by which
        /// button raised the event, and writes the confirmed colour back to the shape and to the
        /// matching indicator.
        /// </summary>
        private void additionalColorPickerAction(object sender, RoutedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            if (viewModel.CurrentPage.SelectedElement != null)
            {
                if((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4352) || (int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4356))
                {
                    // This starting table value stays the index when the sender is none of the
                    // five named buttons.
                    int colorIndex = ValueTable.Get(4360);
                    if(sender == BorderColorButton)
                    {
                        colorIndex = ValueTable.Get(4364);
                    }
                    else if (sender == FillColorButton)
                    {
                        colorIndex = ValueTable.Get(4368);
                    }
                    else if (sender == ShadowColorButton)
                    {
                        colorIndex = ValueTable.Get(4372);
                    }
                    else if (sender == GlowColorButton)
                    {
                        colorIndex = ValueTable.Get(4376);
                    }
                    else if (sender == OutlineColorButton)
                    {
                        colorIndex = ValueTable.Get(4380);
                    }
                    // The shape comes from a different member depending on the element type: a
                    // CornerHandle's Strategy or a ShapeLayer's Style.
                    CalloutShape shape = null;
                    if ((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4384))
                    {
                        shape = ((CornerHandle)viewModel.CurrentPage.SelectedElement).Strategy;
                    }
                    else if ((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4388))
                    {
                        shape = ((ShapeLayer)viewModel.CurrentPage.SelectedElement).Style;
                    }
                    // The keys are copied and sorted so an index picks the same entry on every
                    // call, whatever the dictionary's enumeration order. Adding or renaming a key
                    // shifts the index of every key that sorts after it, so the button indices and
                    // the indicators array must follow.
                    List<string> colorKeys = shape.Attributes.Keys.ToList();
                    colorKeys.Sort();
                    ColorPickerControl.ColorPickerDialog dlg = new ColorPickerControl.ColorPickerDialog();
                    // The dialog opens on the attribute's current colour.
                    dlg.SelectedColor = shape.Attributes[colorKeys[colorIndex]].MediaColor;
                    dlg.Owner = this;
                    bool? dialogResult = dlg.ShowDialog();
                    // ShowDialog gives null or false when the dialog is dismissed; only an
                    // explicit true applies the colour.
                    if (dialogResult != null && (bool)dialogResult)
                    {
                        // The undo state is saved only after confirmation and before the write, so
                        // a cancelled dialog leaves no undo step.
                        SaveUndoState(ValueTable.Get(4392) != 0, ValueTable.Get(4396) != 0, ResourceStrings.Resolve(15529));

                        System.Windows.Media.Color pickedColor = dlg.SelectedColor;
                        // Each byte channel is divided by a table value, and alpha comes from the
                        // table, so the picked colour's own alpha is not kept.
                        shape.Attributes[colorKeys[colorIndex]] = new RgbaColor(pickedColor.R / ValueTable.GetDouble(4400), pickedColor.G / ValueTable.GetDouble(4408), pickedColor.B / ValueTable.GetDouble(4416), ValueTable.GetDouble(4424));
                        // indicators is indexed with the same colorIndex, so its order must match
                        // the sorted attribute keys.
                        indicators[colorIndex].Fill = new SolidColorBrush(pickedColor);

                        drawingCanvas.InvalidateVisual();
                        BuildLayerList();
                    }
                }
            }
        }

        /// <summary>
        /// Copies a slider's value into one frame of the selected shape. Because it runs on every
        /// ValueChanged, dragging a slider records an undo state for each step.
        /// </summary>
        private void additionalSliderAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(isBusy)
            {
                return;
            }
            if (viewModel.CurrentPage.SelectedElement != null)
            {
                if((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4432) || (int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4436))
                {
                    // The undo state is saved before the target frame is found, on every value
                    // change.
                    SaveUndoState(ValueTable.Get(4440) != 0, ValueTable.Get(4444) != 0, ResourceStrings.Resolve(15584));

                    // This starting table value stays the index when the sender is none of the
                    // five named sliders.
                    int frameIndex = ValueTable.Get(4448);
                    if(sender == OpacitySlider)
                    {
                        frameIndex = ValueTable.Get(4452);
                    }
                    else if (sender == RotationSlider)
                    {
                        frameIndex = ValueTable.Get(4456);
                    }
                    else if (sender == ScaleSlider)
                    {
                        frameIndex = ValueTable.Get(4460);
                    }
                    else if (sender == SpacingSlider)
                    {
                        frameIndex = ValueTable.Get(4464);
                    }
                    else if (sender == BlurSlider)
                    {
                        frameIndex = ValueTable.Get(4468);
                    }
                    CalloutShape shape = null;
                    if ((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4472))
                    {
                        shape = ((CornerHandle)viewModel.CurrentPage.SelectedElement).Strategy;
                    }
                    else if ((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4476))
                    {
                        shape = ((ShapeLayer)viewModel.CurrentPage.SelectedElement).Style;
                    }
                    // Frames are found by position in their sorted keys, the same way as colour
                    // attributes.
                    List<string> frameKeys = shape.Frames.Keys.ToList();
                    frameKeys.Sort();
                    Reading frame = shape.Frames[frameKeys[frameIndex]];
                    // Only ThirdValue of the chosen Reading is overwritten, with the slider's raw
                    // value and no scaling.
                    frame.ThirdValue = ((Slider)sender).Value;

                    drawingCanvas.InvalidateVisual();
                    BuildLayerList();
                }
            }
        }
        /// <summary>
        /// Each text change, including each keystroke, saves an undo state and copies the whole box
        /// text into the selected annotation.
        /// </summary>
        private void contentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            if (viewModel.CurrentPage.SelectedElement != null)
            {
                if((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4480))
                {
                    SaveUndoState(ValueTable.Get(4484) != 0, ValueTable.Get(4488) != 0, ResourceStrings.Resolve(15629));

                    TextAnnotation selectedText = ((TextAnnotation)viewModel.CurrentPage.SelectedElement);
                    selectedText.Text = ContentTextBox.Text;

                    drawingCanvas.InvalidateVisual();
                    BuildLayerList();
                }
            }
        }
        /// <summary>
        /// Adds a new heading annotation whose text and font family come from resource strings and
        /// whose size, rotation, position and opacity come from table values.
        /// </summary>
        private void addHeadingTextAction(object sender, RoutedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            SaveUndoState(ValueTable.Get(4492) != 0, ValueTable.Get(4496) != 0, ResourceStrings.Resolve(15682));
            TextAnnotation annotation = new TextAnnotation();
            annotation.Text = ResourceStrings.Resolve(15723);
            annotation.FontFamilyName = ResourceStrings.Resolve(15828);
            // The base size scales with the screen: ScreenHeight times a table value divided by
            // DesignHeight, so a screen twice the design height doubles it. FontSize then
            // multiplies this by one table value and divides by another.
            double baseSize = viewModel.options.ScreenHeight * ValueTable.GetDouble(4500) / viewModel.options.DesignHeight;
            annotation.FontSize = baseSize * ValueTable.GetDouble(4508) / ValueTable.GetDouble(4516);
            annotation.WidthScaleFactor = ValueTable.GetDouble(4524);
            annotation.RotationStep = ValueTable.Get(4532);
            // Each coordinate is a fixed table offset plus a table amount converted by
            // Logger.PhysicalToLogicalFactor.
            annotation.CenterX = ValueTable.GetDouble(4536) + ValueTable.GetDouble(4544) * Logger.PhysicalToLogicalFactor();
            annotation.CenterY = ValueTable.GetDouble(4552) + ValueTable.GetDouble(4560) * Logger.PhysicalToLogicalFactor();
            annotation.Opacity = ValueTable.GetDouble(4568);

            // Adding the element sits between ResetCurrentPage and FlushCurrentPage on the view
            // model.
            viewModel.ResetCurrentPage();

            viewModel.CurrentPage.Elements.Add(annotation);

            viewModel.FlushCurrentPage();

            // ApplyConfiguration runs after the page is flushed, and focus then returns to the
            // canvas.
            ApplyConfiguration();

            drawingCanvas.InvalidateVisual();

            drawingCanvas.Focus();
        }
        /// <summary>
        /// Follows the same steps as the heading action; only the table values and resource strings
        /// differ.
        /// </summary>
        private void addBodyTextAction(object sender, RoutedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            SaveUndoState(ValueTable.Get(4576) != 0, ValueTable.Get(4580) != 0, ResourceStrings.Resolve(15843));
            TextAnnotation annotation = new TextAnnotation();
            annotation.Text = ResourceStrings.Resolve(15878);
            annotation.FontFamilyName = ResourceStrings.Resolve(15977);
            double baseSize = viewModel.options.ScreenHeight * ValueTable.GetDouble(4584) / viewModel.options.DesignHeight;
            annotation.FontSize = baseSize * ValueTable.GetDouble(4592) / ValueTable.GetDouble(4600);
            annotation.WidthScaleFactor = ValueTable.GetDouble(4608);
            annotation.RotationStep = ValueTable.Get(4616);
            annotation.CenterX = ValueTable.GetDouble(4620) + ValueTable.GetDouble(4628) * Logger.PhysicalToLogicalFactor();
            annotation.CenterY = ValueTable.GetDouble(4636) + ValueTable.GetDouble(4644) * Logger.PhysicalToLogicalFactor();
            annotation.Opacity = ValueTable.GetDouble(4652);

            viewModel.ResetCurrentPage();

            viewModel.CurrentPage.Elements.Add(annotation);

            viewModel.FlushCurrentPage();

            ApplyConfiguration();

            drawingCanvas.InvalidateVisual();

            drawingCanvas.Focus();
        }
        /// <summary>
        /// Applies the size typed into FontSizeComboBox to the selected text annotation.
        /// </summary>
        private void changeFontSizeAction(object sender, RoutedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            if (viewModel.CurrentPage.SelectedElement != null)
            {
                if((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4660))
                {
                    TextAnnotation selectedText = ((TextAnnotation)viewModel.CurrentPage.SelectedElement);
                    double oldHeight = selectedText.FontSize;
                    string newHeight =  FontSizeComboBox.Text;

                    // This table value is kept as the proposed size when parsing throws.
                    double proposedHeight = ValueTable.GetDouble(4664);
                    try
                    {
                        // XmlConvert parses by XML rules, independent of the current culture, so
                        // "12.5" gives 12.5 while "12,5" throws and leaves the fallback;
                        // surrounding spaces are trimmed first.
                        proposedHeight = XmlConvert.ToDouble(newHeight.Trim());
                    }
                    catch (Exception)
                    {
                    }
                    // The size is applied only when it exceeds a table threshold and differs from
                    // the current size, so a rejected or unchanged entry records no undo state.
                    if (proposedHeight > ValueTable.GetDouble(4672) && proposedHeight != oldHeight)
                    {
                        SaveUndoState(ValueTable.Get(4680) != 0, ValueTable.Get(4684) != 0, ResourceStrings.Resolve(15992));

                        selectedText.FontSize = proposedHeight;

                        drawingCanvas.InvalidateVisual();
                        BuildLayerList();
                    }

                }
            }
        }
        /// <summary>
        /// Opens a colour dialog for the selected text annotation and applies the confirmed colour
        /// to it and to ColorSwatch.
        /// </summary>
        private void changeTextColorAction(object sender, RoutedEventArgs e)
        {
            if(isBusy)
            {
                return;
            }
            if (viewModel.CurrentPage.SelectedElement != null)
            {
                if((int)viewModel.CurrentPage.SelectedElement.Kind == ValueTable.Get(4748))
                {
                    TextAnnotation selectedText = ((TextAnnotation)viewModel.CurrentPage.SelectedElement);

                    ColorPickerControl.ColorPickerDialog dlg = new ColorPickerControl.ColorPickerDialog();
                    // TextColor holds the colour this handler edits, and the dialog opens on it.
                    dlg.SelectedColor = selectedText.TextColor.MediaColor;
                    dlg.Owner = this;
                    bool? dialogResult = dlg.ShowDialog();
                    if (dialogResult != null && (bool)dialogResult)
                    {
                        // As with shape colours, the undo state is saved only after the dialog is
                        // confirmed.
                        SaveUndoState(ValueTable.Get(4752) != 0, ValueTable.Get(4756) != 0, ResourceStrings.Resolve(16084));

                        System.Windows.Media.Color pickedColor = dlg.SelectedColor;
                        // The conversion matches the shape colour handler: each channel is divided
                        // by a table value and alpha comes from the table.
                        selectedText.TextColor = new RgbaColor(pickedColor.R / ValueTable.GetDouble(4760), pickedColor.G / ValueTable.GetDouble(4768), pickedColor.B / ValueTable.GetDouble(4776), ValueTable.GetDouble(4784));
                        // ColorSwatch is given the picked colour so it matches the annotation's
                        // new colour.
                        ColorSwatch.Fill = new SolidColorBrush(pickedColor);

                        drawingCanvas.InvalidateVisual();
                        BuildLayerList();
                    }
                }
            }
        }
    }
}
