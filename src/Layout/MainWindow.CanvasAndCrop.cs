/*
 * Handles mouse input on the drawing canvas, the crop commands, crop zooming, opacity changes and
 * moving a layer to the top, for whatever page viewModel.CurrentPage currently holds. The three
 * mouse handlers each build the same viewport rectangle from table offsets and the canvas's actual
 * size, convert the pointer position through ComputeOffset, and hand the point plus the
 * rectangle's height and bottom to the page's matching start/move/stop method. All other handlers
 * except the mouse ones return early while isBusy is set. After changing page or layer state, each
 * handler calls Rune.Invoke on drawingCanvas, and several also call ApplyConfiguration.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Windows.Ink;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System.Windows.Controls.Primitives;

namespace Layout
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region onDrawingSurfaceWindowEvents

        /// <summary>
        /// handles MouseLeftButtonDown event of the drawing canvas (on drawing surface)
        /// passes the mouse position to the current page and selects the matching properties tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScreenDrawingView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the action first, with two flags derived from table entries being non-zero
            // and a resolved resource string as its text.
            LogAction(ValueTable.Get(3600) != 0, ValueTable.Get(3604) != 0, ResourceStrings.Resolve(14079));

            // The viewport is rebuilt from the canvas's current ActualWidth and ActualHeight on
            // every event, so resizing the window between events changes the rectangle passed to
            // the page.
            Rect clippingarea = ComputeViewport(new Rect(ValueTable.GetDouble(3608),
                                                         ValueTable.GetDouble(3616),
                                                         drawingCanvas.ActualWidth,
                                                         drawingCanvas.ActualHeight
                                                         ));
            System.Windows.Point ev = e.GetPosition(drawingCanvas);
            // The page receives this converted point, not the raw canvas position, so page code
            // works in viewport-relative coordinates.
            Point2 pointtemp = ComputeOffset(ev, clippingarea);

            // Besides the point, the page gets the viewport height and bottom, read from the local
            // rectangle by reference, plus the shared options and the original event args.
            viewModel.CurrentPage.startObjectMouseDowAction(pointtemp,
                            RectHeightReader.Invoke(ref clippingarea),
                            RectBottomReader.Invoke(ref clippingarea),
                            viewModel.options,
                            e);
            Rune.Invoke(drawingCanvas);
            // ApplyConfiguration runs after the page has processed the mouse down, so it sees the
            // selection the click produced.
            ApplyConfiguration();
            // The tab switch is considered only when the page's state, cast to int, equals one
            // table value; in any other state the selected tab is left alone.
            if ((int)viewModel.CurrentPage.viewModelState == ValueTable.Get(3624))
            {
                // Layers of this kind are cast to CornerHandle; the cast relies on the Kind value
                // matching that type.
                if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3628))
                {
                    // The tab changes only if at least one of the strategy's two sizes exceeds its
                    // table threshold; if both are within limits, the current tab stays selected.
                    if (ValueSizeReader.Invoke(((CornerHandle)viewModel.CurrentPage.currentSelectedLayer).Strategy.PrimaryValue) > ValueTable.Get(3632) ||
                        SingletonHolder332.Invoke(((CornerHandle)viewModel.CurrentPage.currentSelectedLayer).Strategy.SecondaryValue) > ValueTable.Get(3636))
                    {
                        mainTabs.SelectedIndex = ValueTable.Get(3640);
                    }
                }
                else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3644))
                {
                    // The same two-value size test as above, here applied to the ShapeLayer's
                    // Style with its own thresholds and target tab.
                    if (ValueSizeReader.Invoke(((ShapeLayer)viewModel.CurrentPage.currentSelectedLayer).Style.PrimaryValue) > ValueTable.Get(3648) ||
                        SingletonHolder332.Invoke(((ShapeLayer)viewModel.CurrentPage.currentSelectedLayer).Style.SecondaryValue) > ValueTable.Get(3652))
                    {
                        mainTabs.SelectedIndex = ValueTable.Get(3656);
                    }
                }
                else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3660))
                {
                    // For this third layer kind the tab switches without any size test.
                    mainTabs.SelectedIndex = ValueTable.Get(3664);
                }
            }
            // Focus goes back to the canvas so later keyboard input reaches it rather than the tab
            // control that may just have changed.
            drawingCanvas.Focus();
        }

        /// <summary>
        /// handles event MouseMove of the drawing canvas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScreenDrawingView_MouseMove(object sender, MouseEventArgs e)
        {
            // Move events are processed only while the left button state, cast to int, equals the
            // table value, so plain hovering does nothing.
            if ((int)e.LeftButton == ValueTable.Get(3668))
            {
                LogAction(ValueTable.Get(3672) != 0, ValueTable.Get(3676) != 0, ResourceStrings.Resolve(14158));

                // Uses the same viewport construction as the mouse-down handler, so points from
                // down, move and up are converted consistently.
                Rect clippingarea = ComputeViewport(new Rect(ValueTable.GetDouble(3680),
                                                             ValueTable.GetDouble(3688),
                                                             drawingCanvas.ActualWidth,
                                                             drawingCanvas.ActualHeight
                                                             ));


                System.Windows.Point ev = e.GetPosition(drawingCanvas);
                Point2 pointtemp = ComputeOffset(ev, clippingarea);


                // Unlike the down and up handlers, this call also passes isBusy2 to the page's
                // move logic.
                viewModel.CurrentPage.startObjectMouseMoveAction(pointtemp,
                                RectHeightReader.Invoke(ref clippingarea),
                                RectBottomReader.Invoke(ref clippingarea),
                                viewModel.options,
                                e,
                                this.isBusy2);
                Rune.Invoke(drawingCanvas);
            }
        }

        /// <summary>
        /// handles MouseLeftButtonUp event of the drawing canvas (on drawing surface)
        /// passes the mouse position to the current page to finish the mouse operation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onScreenDrawingView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This handler does not log before processing, unlike the down and move handlers.
            Rect clippingarea = ComputeViewport(new Rect(ValueTable.GetDouble(3696),
                                                         ValueTable.GetDouble(3704),
                                                         drawingCanvas.ActualWidth,
                                                         drawingCanvas.ActualHeight
                                                         ));


            System.Windows.Point ev = e.GetPosition(drawingCanvas);
            Point2 pointtemp = ComputeOffset(ev, clippingarea);

            // Ends the operation the page began in startObjectMouseDowAction, using the same kind
            // of converted point and viewport data.
            viewModel.CurrentPage.stopObjectMouseUpAction(pointtemp,
                    RectHeightReader.Invoke(ref clippingarea),
                    RectBottomReader.Invoke(ref clippingarea),
                    viewModel.options,
                    e);
            Rune.Invoke(drawingCanvas);
            // Configuration is reapplied after the page has finished the mouse-up, so controls
            // reflect the final result of the drag.
            ApplyConfiguration();
            drawingCanvas.Focus();
        }

        /// <summary>
        /// Starts crop mode on the current page; ignored while isBusy is set.
        /// </summary>
        private void startCrop(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            LogAction(ValueTable.Get(3712) != 0, ValueTable.Get(3716) != 0, ResourceStrings.Resolve(14217));

            // The page enters crop mode before ApplyConfiguration runs, so the configuration step
            // sees the new mode.
            viewModel.CurrentPage.startCropAction();
            ApplyConfiguration();
            Rune.Invoke(drawingCanvas);
        }

        /// <summary>
        /// Confirms the crop through the page's clipOkAction, then reapplies configuration and
        /// passes the canvas to Rune.Invoke.
        /// </summary>
        private void cropOk(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            viewModel.CurrentPage.clipOkAction();
            ApplyConfiguration();
            Rune.Invoke(drawingCanvas);
        }


        /// <summary>
        /// Cancels the crop through the page's clipCancelAction, with the same follow-up calls as
        /// confirming.
        /// </summary>
        private void cropCancel(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            viewModel.CurrentPage.clipCancelAction();
            ApplyConfiguration();
            Rune.Invoke(drawingCanvas);
        }


        /// <summary>
        /// Scales the crop view state of the selected layer by table factors and applies the result
        /// only if every bound check passes; otherwise nothing changes and nothing is logged.
        /// </summary>
        private void cropZoomInAction(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            // The view state comes from a different member for each of three layer kinds; for any
            // other kind it stays null and the handler returns.
            ImageViewState currentModeObject = null;
            if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3720))
            {
                currentModeObject = ((ArcNode)viewModel.CurrentPage.currentSelectedLayer).State;
            }
            else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3724))
            {
                currentModeObject = ((ShapeLayer)viewModel.CurrentPage.currentSelectedLayer).Stroke;
            }
            else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3728))
            {
                // For this kind the state belongs to the series' HighlightedItem, not to the layer
                // itself.
                currentModeObject = ((ImageSeries)viewModel.CurrentPage.currentSelectedLayer).HighlightedItem.State;
            }
            if (currentModeObject == null)
            {
                return;
            }
            double x = currentModeObject.OffsetX;
            double y = currentModeObject.OffsetY;
            double width = currentModeObject.Width;
            double height = currentModeObject.Height;
            // Width and height are scaled by separate table factors, so the aspect ratio is kept
            // only if both factors are equal.
            double widthIncreased = width * ValueTable.GetDouble(3732);
            double heightIncreased = height * ValueTable.GetDouble(3740);


            // The scaled size is tested against upper limits before any position is computed; a
            // zoom that would exceed either limit is dropped entirely.
            if (widthIncreased <= ValueTable.GetDouble(3748))
            {
                if (heightIncreased <= ValueTable.GetDouble(3756))
                {
                    // The new origin moves by a table fraction of the size change along each axis,
                    // which decides which point of the view stays fixed while it resizes.
                    double xo = x + ValueTable.GetDouble(3764) * (width - widthIncreased);
                    double yo = y + ValueTable.GetDouble(3772) * (height - heightIncreased);
                    // Four nested checks keep the new origin at or above the lower bounds and the
                    // far edges at or below the upper bounds, so the view state changes only if
                    // the whole rectangle fits.
                    if (xo >= ValueTable.GetDouble(3780))
                    {
                        if (yo >= ValueTable.GetDouble(3788))
                        {
                            if (xo + widthIncreased <= ValueTable.GetDouble(3796))
                            {
                                if (yo + heightIncreased <= ValueTable.GetDouble(3804))
                                {
                                    // Logging happens only inside the innermost check, so rejected
                                    // zooms are not recorded.
                                    LogAction(ValueTable.Get(3812) != 0, ValueTable.Get(3816) != 0, ResourceStrings.Resolve(14236));
                                    // All four properties are written together after validation,
                                    // so the view state is never left with a new position and an
                                    // old size.
                                    currentModeObject.OffsetX = xo;
                                    currentModeObject.OffsetY = yo;
                                    currentModeObject.Width = widthIncreased;
                                    currentModeObject.Height = heightIncreased;
                                    Rune.Invoke(drawingCanvas);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as cropZoomInAction, with its own table entries for the scale
        /// factors, bounds and log text.
        /// </summary>
        private void cropZoomOutAction(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            // Picks the view state from the selected layer by kind, exactly as zooming in does.
            ImageViewState currentModeObject = null;
            if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3820))
            {
                currentModeObject = ((ArcNode)viewModel.CurrentPage.currentSelectedLayer).State;
            }
            else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3824))
            {
                currentModeObject = ((ShapeLayer)viewModel.CurrentPage.currentSelectedLayer).Stroke;
            }
            else if ((int)viewModel.CurrentPage.currentSelectedLayer.Kind == ValueTable.Get(3828))
            {
                currentModeObject = ((ImageSeries)viewModel.CurrentPage.currentSelectedLayer).HighlightedItem.State;
            }
            if (currentModeObject == null)
            {
                return;
            }
            double x = currentModeObject.OffsetX;
            double y = currentModeObject.OffsetY;
            double width = currentModeObject.Width;
            double height = currentModeObject.Height;
            // Despite the local names, whether the size grows or shrinks depends entirely on the
            // table factors read here.
            double widthIncreased = width * ValueTable.GetDouble(3832);
            double heightIncreased = height * ValueTable.GetDouble(3840);
            if (widthIncreased <= ValueTable.GetDouble(3848))
            {
                if (heightIncreased <= ValueTable.GetDouble(3856))
                {
                    double xo = x + ValueTable.GetDouble(3864) * (width - widthIncreased);
                    double yo = y + ValueTable.GetDouble(3872) * (height - heightIncreased);
                    if (xo >= ValueTable.GetDouble(3880))
                    {
                        if (yo >= ValueTable.GetDouble(3888))
                        {
                            if (xo + widthIncreased <= ValueTable.GetDouble(3896))
                            {
                                if (yo + heightIncreased <= ValueTable.GetDouble(3904))
                                {
                                    LogAction(ValueTable.Get(3912) != 0, ValueTable.Get(3916) != 0, ResourceStrings.Resolve(14269));
                                    currentModeObject.OffsetX = xo;
                                    currentModeObject.OffsetY = yo;
                                    currentModeObject.Width = widthIncreased;
                                    currentModeObject.Height = heightIncreased;
                                    Rune.Invoke(drawingCanvas);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Runs on every value change of the opacity slider and copies the slider's value to the
        /// selected layer.
        /// </summary>
        private void changeOpacityAction(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            if (this.isBusy)
            {
                return;
            }

            // With no selected layer the slider change is ignored and nothing is logged.
            if (viewModel.CurrentPage.currentSelectedLayer != null)
            {
                LogAction(ValueTable.Get(3920) != 0, ValueTable.Get(3924) != 0, ResourceStrings.Resolve(14304));
                // The value is read from OpacitySlider2 instead of e.NewValue, so it reflects the
                // slider's current state.
                viewModel.CurrentPage.currentSelectedLayer.Opacity = OpacitySlider2.Value;
                Rune.Invoke(drawingCanvas);
                // The layer list is rebuilt after the opacity change, so it shows the new value.
                BuildLayerList();


            }
        }

        /// <summary>
        /// handles click event of the opacity button.
        /// switches the properties tabs to the opacity tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void opacityButtonClickedAction(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            // Only changes the selected tab; the layer itself is not touched here.
            mainTabs.SelectedIndex = ValueTable.Get(3928);
        }
        /// <summary>
        /// moves selected drawing object to top
        /// by removing it from the list of elements of the current page,
        /// adding it again at the end and selecting it there.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void moveSelectedDrawingObjectToTop(object sender, RoutedEventArgs e)
        {

            if (this.isBusy)
            {
                return;
            }

            // The layer is kept in a local so the same instance can be re-added after its list
            // entry has been removed.
            DiagramElement ld = viewModel.CurrentPage.currentSelectedLayer;
            if (ld != null)
            {
                // i_sl is the position of the selection within the page's layer list.
                int i_sl = SelectionIndex.Invoke(viewModel.CurrentPage.layerSelection);
                // The move is skipped when the selected index already equals the list count minus
                // a table offset, so a layer already at the top is not removed and re-added.
                if (i_sl != Heading.Invoke(viewModel.CurrentPage.listOfLayersInCurrentPage) - ValueTable.Get(3932))
                {
                    LogAction(ValueTable.Get(3936) != 0, ValueTable.Get(3940) != 0, ResourceStrings.Resolve(14343));
                    // The removal happens at the selection's index, which must still point to ld;
                    // the selection is then reset before the list changes again.
                    InstanceHolder111.Invoke(viewModel.CurrentPage.listOfLayersInCurrentPage, i_sl);
                    SingletonHolder113.Invoke(viewModel.CurrentPage.layerSelection);
                    InstanceHolder021.Invoke(viewModel.CurrentPage.listOfLayersInCurrentPage, ld);
                    // The new selection index is computed from the list count after ld has been
                    // re-added, so it refers to ld's new position at the end.
                    InstanceHolder033.Invoke(viewModel.CurrentPage.layerSelection, Heading.Invoke(viewModel.CurrentPage.listOfLayersInCurrentPage) - ValueTable.Get(3944));
                    ApplyConfiguration();
                    Rune.Invoke(drawingCanvas);
                }
            }
        }


    }
}
