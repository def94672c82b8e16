/*
 * Runs a dialog for choosing a canvas size, either from a list of preset measurements or by typing
 * a width, a height, a quantity (handled as dpi) and a unit. The constructor fills the preset
 * combo box and passes the initial measurement to selectDefaultSizeValueChanged. That method
 * selects a matching preset, sets the unit box and text fields, then calls checkValidation.
 * checkValidation converts the typed values to pixels and shows a message when the quantity or a
 * dimension is out of range. Set_Click goes ahead only when validation passes, and it hands a new
 * Measurement to the owning MainWindow. oldSelectedUnit records which unit the text fields are
 * currently written in, so a unit change can convert them.
 */
namespace Layout {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Dialog to choose the size of the canvas, either from the list of default sizes or by entering it
	/// </summary>
	public partial class SizeSettingsWindow : Window {

		/// <summary>
		/// List of default sizes.
		/// </summary>
		private List<Measurement> defaultSizes;

		/// <summary>
		/// old selected unit index
		/// </summary>
		private int oldSelectedUnit;

		public SizeSettingsWindow( Measurement defaultSizeToSelect ) {

			this.InitializeComponent();

            // Combo box indices map one-to-one to this list, and defaultSizeChangedAction depends
            // on that order.
            this.defaultSizes = Measurement.BuildAllSets();

			// Clearing first removes any existing items, so the combo box holds exactly one item
			// per preset.
			this.defaultSizeBox.Items.Clear();

			foreach( var defaultSize in this.defaultSizes ) {

				var cbi = new ComboBoxItem();

                cbi.Content = defaultSize.DisplayText;
                cbi.Height = ValueTable.GetDouble(536);

				if( defaultSize.IsEmpty ) {

					cbi.Margin = new Thickness(-7, -6, -7, 0);

				} else if( defaultSize.IsAutomatic ) {

					// An automatic entry can be selected only when this table value is non-zero.
					cbi.IsEnabled = ValueTable.Get(576) != 0;

				} else {

					cbi.Margin = new Thickness(7, -5, 7, -5);

				}

				this.defaultSizeBox.Items.Add(cbi);

			}

			// select default size on combobox as given in defaultSize

			this.selectDefaultSizeValueChanged(defaultSizeToSelect);

		}

		/// <summary>
		/// Select in-combobox size and fill the fields with the given size
		/// </summary>
		private void selectDefaultSizeValueChanged( Measurement defaultSizeToSelect ) {

			// Empty and automatic measurements leave the fields as they are, but validation still
			// runs at the end.
			if( !defaultSizeToSelect.IsEmpty && !defaultSizeToSelect.IsAutomatic ) {

				var found = false;
				var selectIndex = 0;
				var fallbackIndex = 0;

				for( var index = 0; index < this.defaultSizes.Count; index++ ) {

					var defaultSize = this.defaultSizes[index];

					if( !defaultSize.IsEmpty && !defaultSize.IsAutomatic ) {

						// A preset can match only when its unit and multiplier are the same.
						if( defaultSizeToSelect.Unit == defaultSize.Unit && defaultSizeToSelect.Multiplier == defaultSize.Multiplier ) {

							// A preset that is not visible matches in either orientation, so a 4
							// by 6 request matches a hidden 6 by 4 preset. A visible preset must
							// match width and length exactly.
							if( !defaultSize.IsVisible && (defaultSizeToSelect.ScaledWidth == defaultSize.ScaledWidth && defaultSizeToSelect.ScaledLength == defaultSize.ScaledLength || defaultSizeToSelect.ScaledWidth == defaultSize.ScaledLength && defaultSizeToSelect.ScaledLength == defaultSize.ScaledWidth) || defaultSize.IsVisible && defaultSizeToSelect.ScaledLength == defaultSize.ScaledLength && defaultSizeToSelect.ScaledWidth == defaultSize.ScaledWidth ) {
								// The loop does not stop at a hit, so when several presets match,
								// the last one is selected.
								found = true;
								selectIndex = index;
							}

						}

					} else if( defaultSize.IsEmpty ) {

						// The last empty entry becomes the fallback. If there is none, index 0 is
						// used.
						fallbackIndex = index;

					}

				}

				if( found ) {
					this.defaultSizeBox.SelectedIndex = selectIndex;
				} else {
					this.defaultSizeBox.SelectedIndex = fallbackIndex;
				}

				// The unit box index and oldSelectedUnit are set together, so a later unit change
				// converts from the right unit. Any other unit leaves both unchanged.
				if( defaultSizeToSelect.Unit == Phase.SIZE_INCH ) {
					this.sizeUnitBox.SelectedIndex = 0;
					this.oldSelectedUnit = 0;
				} else if( defaultSizeToSelect.Unit == Phase.SIZE_MM ) {
					this.sizeUnitBox.SelectedIndex = 1;
					this.oldSelectedUnit = 1;
				} else if( defaultSizeToSelect.Unit == Phase.SIZE_PX ) {
					this.sizeUnitBox.SelectedIndex = 2;
					this.oldSelectedUnit = 2;
				} else if( defaultSizeToSelect.Unit == Phase.SIZE_CM ) {
					this.sizeUnitBox.SelectedIndex = 3;
					this.oldSelectedUnit = 3;
				}

				this.quantityBox.Text = defaultSizeToSelect.Multiplier.ToString();
				// BaseLength goes into the width box and BaseWidth into the height box.
				this.widthBox.Text = defaultSizeToSelect.BaseLength.ToString();
				this.heightBox.Text = defaultSizeToSelect.BaseWidth.ToString();

			}

			this.checkValidation();
		}

		/// <summary>
		/// Function to validate all entered fields
		/// </summary>
		private Boolean checkValidation() {

			var helperText = ResourceStrings.Resolve(335);

			this.messageText.Foreground = Brushes.Red;
			this.messagePanel.Visibility = Visibility.Collapsed;

			var maxDpi = ValueTable.Get(188);
			// The cast uses the selected index directly, so the order of items in the unit box
			// must match the Phase values.
			var unit = (Phase)this.sizeUnitBox.SelectedIndex;

			try {

				// A quantity typed with decimals is truncated to an int. Text that cannot be
				// converted jumps to the outer catch.
				var dpi = (int)Convert.ToDouble(this.quantityBox.Text.Trim());

				if( dpi >= ValueTable.Get(196) && dpi <= maxDpi ) {

					var width = 0.0;
					var height = 0.0;
					// If a dimension cannot be parsed, its pixel value keeps this table default.
					// An empty or non-numeric box is then checked against the default instead of
					// failing.
					var widthInPixels = ValueTable.Get(216);
					var heightInPixels = ValueTable.Get(220);

					try {
						width = Convert.ToDouble(this.widthBox.Text.Trim());
						widthInPixels = Measurement.ScaleValue(width, unit, dpi);
					} catch( Exception ) { }

					try {
						height = Convert.ToDouble(this.heightBox.Text.Trim());
						heightInPixels = Measurement.ScaleValue(height, unit, dpi);
					} catch( Exception ) { }

					// The pixel bounds are converted into the current unit only for display. The
					// checks themselves compare pixel values.
					var minWidth = Measurement.UnscaleValue(ValueTable.Get(224), unit, dpi);
					var maxPixels = Measurement.GetColumnCount();
					var maxWidth = Measurement.UnscaleValue(maxPixels, unit, dpi);
					var minHeight = minWidth;
					var maxHeight = maxWidth;
					var dpiText = string.Format(ResourceStrings.Resolve(392), dpi, ResourceStrings.Resolve(433));

					// Width is rejected when its pixel count is below the table minimum or above
					// the column count. The message gives the bounds in the chosen unit with the
					// quantity, or in pixels when the unit is pixels.
					if( widthInPixels < ValueTable.Get(228) || widthInPixels > maxPixels ) {

						if( unit != Phase.SIZE_PX ) {
							this.messageText.Text = ResourceStrings.Resolve(458)
								+ Logger.FormatNumber(minWidth)
								+ ResourceStrings.Resolve(509)
								+ Measurement.UnitName(unit)
								+ ResourceStrings.Resolve(512)
								+ Logger.FormatNumber(maxWidth)
								+ ResourceStrings.Resolve(509)
								+ Measurement.UnitName(unit)
								+ dpiText
								+ helperText;
						} else {
							this.messageText.Text = ResourceStrings.Resolve(458)
								+ ValueTable.Get(292)
								+ ResourceStrings.Resolve(523)
								+ maxPixels
								+ ResourceStrings.Resolve(538)
								+ helperText;
						}

						this.messagePanel.Visibility = Visibility.Visible;

						return false;
					}

					// Height is checked the same way, but only after width passes, so only one
					// message appears at a time.
					if( heightInPixels < ValueTable.Get(320) || heightInPixels > maxPixels ) {

						if( unit != Phase.SIZE_PX ) {
							this.messageText.Text = ResourceStrings.Resolve(543)
								+ Logger.FormatNumber(minHeight)
								+ ResourceStrings.Resolve(509)
								+ Measurement.UnitName(unit)
								+ ResourceStrings.Resolve(512)
								+ Logger.FormatNumber(maxHeight)
								+ ResourceStrings.Resolve(509)
								+ Measurement.UnitName(unit)
								+ dpiText
								+ helperText;
						} else {
							this.messageText.Text = ResourceStrings.Resolve(543)
								+ ValueTable.Get(384)
								+ ResourceStrings.Resolve(523)
								+ maxPixels
								+ ResourceStrings.Resolve(538)
								+ helperText;
						}

						this.messagePanel.Visibility = Visibility.Visible;

						return false;
					}

					// On success the message text is cleared.
					this.messageText.Foreground = Brushes.Red;
					this.messageText.Text = "";

					return true;
				}

				this.messagePanel.Visibility = Visibility.Collapsed;

				// This path is reached when the quantity is outside the range whose upper end is
				// maxDpi.
				this.messageText.Text = ResourceStrings.Resolve(596)
					+ ValueTable.Get(432)
					+ ResourceStrings.Resolve(657)
					+ maxDpi
					+ ResourceStrings.Resolve(690)
					+ helperText;

				return false;

			} catch( Exception ) {

				// This catch handles a quantity that cannot be converted, and any other exception
				// thrown in the outer try.
				this.messagePanel.Visibility = Visibility.Collapsed;

				this.messageText.Text = ResourceStrings.Resolve(596)
					+ ValueTable.Get(472)
					+ ResourceStrings.Resolve(657)
					+ maxDpi
					+ ResourceStrings.Resolve(690)
					+ helperText;

				return false;
			}
		}

		/// <summary>
		/// Button action clicked to set select image size in canvas
		/// </summary>
		private void Set_Click( object sender, RoutedEventArgs e ) {

			// Nothing is applied while a field is invalid, because checkValidation has already
			// shown the reason.
			if( !this.checkValidation() ) {
				return;
			}

			// Parsing is repeated here because checkValidation returns only a flag.
			var width = 0.0;
			var height = 0.0;

			try {
				width = Convert.ToDouble(this.widthBox.Text.Trim());
			} catch( Exception ) { }

			try {
				height = Convert.ToDouble(this.heightBox.Text.Trim());
			} catch( Exception ) { }

			// This conversion has no guard. It relies on checkValidation having already parsed the
			// same text.
			var dpi = (int)Convert.ToDouble(this.quantityBox.Text.Trim());
			var sizeUnit = (Phase)this.sizeUnitBox.SelectedIndex;
			// The owner must be a MainWindow for the cast that follows to succeed.
			var defaultSizeToSelect = new Measurement(width, height, sizeUnit, dpi, true, null);

			((MainWindow)this.Owner).SetCustomSize(defaultSizeToSelect);

			// Setting DialogResult makes a modal ShowDialog call return true.
			this.DialogResult = true;

			this.Close();
		}

		/// <summary>
		/// Open webpage to compare the various editions
		/// </summary>
		private void compareEditionsOpenWebpage( Object sender, RoutedEventArgs e ) {
			Process.Start("https://www.designer-app.example/editions");
		}

		/// <summary>
		/// Open webpage to upgrade the edition
		/// </summary>
		private void upgradeEditionOpenWebpage( Object sender, RoutedEventArgs e ) {
			var process = Process.Start("https://secure.designer-app.example/order/");
		}

		/// <summary>
		/// Validate on text lost focus.
		/// </summary>
        private void validateOn_LostFocus( Object sender, RoutedEventArgs e ) {
			// The result is ignored. The call is made only for the message it shows or clears.
			var checkValidationResult = this.checkValidation();
		}

		/// <summary>
		/// Change the sizes in textboxes when the unit is changed
		/// </summary>
		private void sizeUnitChangedAction( Object sender, SelectionChangedEventArgs e ) {

			try {
				var dpi = (int)Convert.ToDouble(this.quantityBox.Text.Trim());

				// Each dimension is converted from oldSelectedUnit to pixels and then into the
				// newly selected unit at the current quantity. A separate try for each dimension
				// means a bad width does not block the height, while a bad quantity skips both.
				try {
					var pixels = Measurement.ScaleValue(Convert.ToDouble(this.widthBox.Text.Trim()), (Phase)this.oldSelectedUnit, dpi);
					var newSize = Measurement.UnscaleValue(pixels, (Phase)this.sizeUnitBox.SelectedIndex, dpi);

					this.widthBox.Text = Logger.FormatNumber(newSize);
				} catch( Exception ) { }

				try {
					var pixels = Measurement.ScaleValue(Convert.ToDouble(this.heightBox.Text.Trim()), (Phase)this.oldSelectedUnit, dpi);
					var newSize = Measurement.UnscaleValue(pixels, (Phase)this.sizeUnitBox.SelectedIndex, dpi);

					this.heightBox.Text = Logger.FormatNumber(newSize);
				} catch( Exception ) { }

			} catch( Exception ) { }

			// This is updated even when conversion fails, so the fields are then treated as being
			// in the new unit.
			this.oldSelectedUnit = this.sizeUnitBox.SelectedIndex;
		}

		/// <summary>
		/// Change the sizes in textboxes when the size is changed in-combobox
		/// </summary>
		private void defaultSizeChangedAction( Object sender, SelectionChangedEventArgs e ) {
			// SelectedIndex is used directly as an index into defaultSizes, relying on the
			// constructor having added the items in list order.
			var item = this.defaultSizes[this.defaultSizeBox.SelectedIndex];
			this.selectDefaultSizeValueChanged(item);
		}

		/// <summary>
		/// Exchange width and height action.
		/// </summary>
		private void exchangeWidthHeightAction( Object sender, RoutedEventArgs e ) {
			// The two boxes swap their text and validation runs again. The unit and quantity stay
			// unchanged.
			var hold = this.widthBox.Text;

			this.widthBox.Text = this.heightBox.Text;
			this.heightBox.Text = hold;

			var check = this.checkValidation();
		}
	}

}
