/*
 * Dialog for choosing a size made of width, height, length unit and resolution, either from a list
 * of presets or as custom values. The constructor fills the preset combo box in the same order as
 * the preset list, so a combo index is also a list index. ApplySize then selects the preset
 * matching the incoming size and copies its values into the text boxes. ValidateInput runs after a
 * preset is applied, when a field loses focus, when width and height are swapped, and before
 * confirming; it shows a message panel for the first value that fails. On confirmation the text is
 * parsed again into a new Viewport, which is handed to the owning MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App
{
    public partial class CustomSizeWindow : Window
    {
        /// <summary>
        /// Presets in the order they appear in DefaultSizeCombo; the selection handler indexes this
        /// list with the combo's SelectedIndex, so the two must stay in step.
        /// </summary>
        private List<Viewport> _defaultSizes;
        /// <summary>
        /// Unit index that the width and height text currently use. The unit change handler needs
        /// it to convert from the old unit, because by the time SelectionChanged fires the combo
        /// already shows the new one.
        /// </summary>
        private int _previousUnitIndex;

        public CustomSizeWindow(Viewport size)
        {
            this.InitializeComponent();
            this._defaultSizes = Viewport.GetDefaultSizes();
            this.DefaultSizeCombo.Items.Clear();
            foreach (Viewport preset in this._defaultSizes)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = preset.DisplayName;
                item.Height = 30.0;
                // Group headers are disabled so they act as labels that cannot be selected; custom
                // and ordinary presets are indented by 10 under them.
                if (preset.IsCustom)
                {
                    item.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
                }
                else if (preset.IsGroupHeader)
                {
                    item.IsEnabled = false;
                }
                else
                {
                    item.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
                }
                this.DefaultSizeCombo.Items.Add(item);
            }
            // Preselects the matching preset and fills the fields from the size passed in.
            this.ApplySize(size);
        }

        private void ApplySize(Viewport size)
        {
            // Custom and header entries carry no values to copy, so for them the current fields
            // are kept and only revalidated.
            if (!size.IsCustom && !size.IsGroupHeader)
            {
                bool found = false;
                int matchIndex = -1;
                int customIndex = -1;
                for (int i = 0; i < this._defaultSizes.Count; ++i)
                {
                    Viewport entry = this._defaultSizes[i];
                    if (!entry.IsCustom && !entry.IsGroupHeader)
                    {
                        // Unit and resolution must be equal. A preset with free orientation also
                        // matches when width and height are swapped, so a 1080 by 1920 size
                        // matches a 1920 by 1080 preset, while a fixed-orientation preset needs an
                        // exact match.
                        if (size.Unit == entry.Unit && size.Resolution == entry.Resolution && (!entry.IsOrientationFixed && (size.PixelWidth == entry.PixelWidth && size.PixelHeight == entry.PixelHeight || size.PixelWidth == entry.PixelHeight && size.PixelHeight == entry.PixelWidth) || entry.IsOrientationFixed && size.PixelHeight == entry.PixelHeight && (size.PixelWidth == entry.PixelWidth)))
                        {
                            found = true;
                            // The loop does not stop at a match, so the last matching preset wins;
                            // likewise the last custom entry is the one remembered.
                            matchIndex = i;
                        }
                    }
                    else if (entry.IsCustom)
                        customIndex = i;
                }
                if (found)
                    this.DefaultSizeCombo.SelectedIndex = matchIndex;
                else
                    this.DefaultSizeCombo.SelectedIndex = customIndex;
                // Maps the unit to its position in UnitComboBox. Other code casts that index
                // straight back to ElementSize, so the item order must match these values. The
                // previous unit is set too, so a later unit change converts from the right unit.
                if (size.Unit == ElementSize.Unset)
                {
                    this.UnitComboBox.SelectedIndex = 0;
                    this._previousUnitIndex = 0;
                }
                else if (size.Unit == ElementSize.Small)
                {
                    this.UnitComboBox.SelectedIndex = 1;
                    this._previousUnitIndex = 1;
                }
                else if (size.Unit == ElementSize.Medium)
                {
                    this.UnitComboBox.SelectedIndex = 2;
                    this._previousUnitIndex = 2;
                }
                else if (size.Unit == ElementSize.Large)
                {
                    this.UnitComboBox.SelectedIndex = 3;
                    this._previousUnitIndex = 3;
                }
                this.ResolutionTextBox.Text = size.Resolution.ToString();
                this.WidthTextBox.Text = size.Width.ToString();
                this.HeightTextBox.Text = size.Height.ToString();
            }
            // Runs even when nothing was copied, so the message reflects whatever the fields now
            // hold.
            this.ValidateInput();
        }

        /// <summary>
        /// Returns true only when resolution, width and height are all in range. Otherwise it shows
        /// the panel with a message for the first failing check, in the order resolution, width,
        /// height.
        /// </summary>
        private bool ValidateInput()
        {
            string suffix = " for your edition of ObdaTia.";
            // Clears any earlier failure state before checking.
            this.MessageText.Foreground = (Brush)Brushes.White;
            this.ValidationPanel.Visibility = Visibility.Hidden;
            int maxResolution = 1200;
            int resolution = 36;
            // The unit is read as the combo index cast to ElementSize.
            ElementSize lengthUnit = (ElementSize)this.UnitComboBox.SelectedIndex;
            try
            {
                // The cast truncates, so "72.9" counts as 72, "1200.9" passes as 1200 and "35.9"
                // fails as 35. A parse failure goes to the outer catch, which reports the
                // resolution range.
                resolution = (int)double.Parse(this.ResolutionTextBox.Text.Trim());
                if (resolution >= 36 && resolution <= maxResolution)
                {
                    double width = 0.0;
                    double height = 0.0;
                    int pixelWidth = 0;
                    int pixelHeight = 0;
                    // An unparsable width leaves pixelWidth at 0, which then fails the 64-pixel
                    // minimum and is reported as a width range error.
                    try
                    {
                        width = double.Parse(this.WidthTextBox.Text.Trim());
                        pixelWidth = Viewport.ToPixels(width, lengthUnit, resolution);
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        height = double.Parse(this.HeightTextBox.Text.Trim());
                        pixelHeight = Viewport.ToPixels(height, lengthUnit, resolution);
                    }
                    catch (Exception ex)
                    {
                    }
                    // Limits are checked in pixels (64 up to the shared maximum) and converted
                    // into the chosen unit only for the message; height uses the same limits as
                    // width.
                    double minSize = Viewport.FromPixels(64, lengthUnit, resolution);
                    int maxPixels = Viewport.GetMaxPixelSize();
                    double maxSize = Viewport.FromPixels(maxPixels, lengthUnit, resolution);
                    double minHeight = minSize;
                    double maxHeight = maxSize;
                    string resolutionText = " at a resolution of " + (object)resolution + " pixels/inch";
                    if (pixelWidth >= 64 && pixelWidth <= maxPixels)
                    {
                        if (pixelHeight >= 64 && pixelHeight <= maxPixels)
                        {
                            this.MessageText.Foreground = (Brush)Brushes.White;
                            this.MessageText.Text = "";
                            return true;
                        }
                        // For the Large unit the range is given in pixels rather than through the
                        // unit suffix.
                        if (lengthUnit != ElementSize.Large)
                            this.MessageText.Text = "Height should lie between " + CodeFormatter.FormatNumber(minHeight) + " " + Viewport.GetUnitSuffix(lengthUnit) + " and " + CodeFormatter.FormatNumber(maxHeight) + " " + Viewport.GetUnitSuffix(lengthUnit) + resolutionText + suffix;
                        else
                            this.MessageText.Text = "Height should lie between 64px and " 
                                + maxPixels + "px" + suffix;
                        this.ValidationPanel.Visibility = Visibility.Visible;
                        return false;
                    }
                    if (lengthUnit != ElementSize.Large)
                        this.MessageText.Text = "Width should lie between " + CodeFormatter.FormatNumber(minSize) + " " + Viewport.GetUnitSuffix(lengthUnit) + " and " + CodeFormatter.FormatNumber(maxSize) + " " + Viewport.GetUnitSuffix(lengthUnit) + resolutionText + suffix;
                    else
                        this.MessageText.Text = "Width should lie between 64px and "
                            + maxPixels + "px" + suffix;
                    this.ValidationPanel.Visibility = Visibility.Visible;
                    return false;
                }
                this.ValidationPanel.Visibility = Visibility.Visible;
                this.MessageText.Text = "Resolution should lie between " 
                    + 36 + "pixels/inch and " + maxResolution + "pixels/inch" + suffix;
                return false;
            }
            catch (Exception ex)
            {
                this.ValidationPanel.Visibility = Visibility.Visible;
                this.MessageText.Text = "Resolution should lie between " 
                    + 36 + "pixels/inch and " + maxResolution + "pixels/inch" + suffix;
                return false;
            }
        }

        /// <summary>
        /// Validates first so only in-range values reach the owner.
        /// </summary>
        private void Set_Click(object sender, RoutedEventArgs e)
        {
            if (!this.ValidateInput())
                return;
            double width = 0.0;
            double height = 0.0;
            try
            {
                width = double.Parse(this.WidthTextBox.Text.Trim());
            }
            catch (Exception ex)
            {
            }
            try
            {
                height = double.Parse(this.HeightTextBox.Text.Trim());
            }
            catch (Exception ex)
            {
            }
            // ValidateInput has just accepted this text, so this parse succeeds.
            int resolution = (int)double.Parse(this.ResolutionTextBox.Text.Trim());
            ElementSize lengthUnit = (ElementSize)this.UnitComboBox.SelectedIndex;
            // The owner must be a MainWindow, since the cast hands it the new size.
            Viewport viewport = new Viewport(width, height, lengthUnit, resolution, false, null);
            ((MainWindow)this.Owner).SetCustomSize(viewport);
            // Setting DialogResult makes the ShowDialog call return true.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Opens the page in the default browser; UseShellExecute is what lets Process.Start pass a
        /// web address to the shell.
        /// </summary>
        private void compareEditionsOpenWebpage(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.vendor-site.example/compare-editions.html?utm_source=winapp&utm_medium=ez2winapp") { UseShellExecute = true });
        }

        /// <summary>
        /// Same as above, for the upgrade page.
        /// </summary>
        private void upgradeEditionOpenWebpage(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.vendor-site.example/upgrade.html?utm_source=winapp&utm_medium=ez2winapp#edition") { UseShellExecute = true });
        }

        /// <summary>
        /// The result is ignored; the call only refreshes the message panel.
        /// </summary>
        private void validateOn_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ValidateInput();
        }

        /// <summary>
        /// Converts the typed width and height from the previous unit to the newly selected one
        /// through a pixel count, so the size stays the same while the numbers change.
        /// </summary>
        private void sizeUnitChangedAction(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Without a valid resolution nothing is converted and the text stays as typed.
                int resolution
                    = (int)double.Parse(
                        this.ResolutionTextBox.Text.Trim());
                try
                {
                    // The value passes through an int pixel count, so the converted number is tied
                    // to a whole number of pixels.
                    int pixels = 
                        Viewport.ToPixels
                        (
                        double.Parse(
                            this.WidthTextBox.Text.Trim()), 
                        (ElementSize)this._previousUnitIndex, 
                        resolution);
                    double converted = Viewport.FromPixels(
                        pixels,
                        (ElementSize)this.UnitComboBox.SelectedIndex, 
                        resolution);
                    this.WidthTextBox.Text = 
                        CodeFormatter.FormatNumber(converted);
                }
                catch (Exception ex)
                {
                }
                // Height is converted on its own, so a bad width does not block it.
                try
                {
                    int pixels = Viewport.ToPixels(
                        double.Parse(this.
                        HeightTextBox.Text.Trim()), 
                        (ElementSize)this._previousUnitIndex, 
                        resolution);
                    double converted = Viewport.FromPixels
                        (pixels, 
                        (ElementSize)this.UnitComboBox.SelectedIndex, 
                        resolution);
                    this.HeightTextBox.Text
                        = CodeFormatter.FormatNumber(converted);
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
            }
            // Updated even when conversion failed, so the next change converts from the unit now
            // shown.
            this._previousUnitIndex = this.UnitComboBox.SelectedIndex;
        }

        /// <summary>
        /// The combo index equals the list index because both were filled in the same order;
        /// choosing a preset reapplies its values.
        /// </summary>
        private void defaultSizeChangedAction(object sender, SelectionChangedEventArgs e)
        {
            Viewport size = this._defaultSizes[this.DefaultSizeCombo.SelectedIndex];
            this.ApplySize(size);
        }

        private void exchangeWidthHeightAction(object sender, RoutedEventArgs e)
        {
            // Swaps the raw text, including any invalid entry, then revalidates.
            string text = this.WidthTextBox.Text;
            this.WidthTextBox.Text = this.HeightTextBox.Text;
            this.HeightTextBox.Text = text;
            this.ValidateInput();
        }
    }
}
