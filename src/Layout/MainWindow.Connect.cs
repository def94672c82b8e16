/*
 * Wires the elements declared in the window's markup to this class. For each connection id the
 * XAML loader reports, Connect casts the target to its element type and then stores it in a field
 * so the rest of MainWindow can reach it, attaches the window's event handlers to it, or does
 * both. Control passes from the loader into Connect and on to the handlers, which later run on
 * user input. Ids are matched relative to a base value read from ValueTable, so the case numbers
 * and that base must stay in step with the markup's numbering. Any id outside the handled range
 * falls to a branch that only sets isInitialized.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Markup;


namespace Layout
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector
    {
        /// <summary>
        /// The loader calls this once for each connected element, and each call handles exactly one
        /// element and returns. A field assigned here stays null until its own call has run.
        /// Because this is an explicit interface implementation, Connect can only be reached
        /// through an IComponentConnector reference, not through a MainWindow reference.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // The id is shifted by a value fetched from ValueTable.Get, so case k matches an
            // incoming id equal to that value plus k. For example, an id equal to the base plus 46
            // selects case 46, which stores the ListBox in imageBrowser. If an id lands on a case
            // meant for a different element type, that case's explicit cast throws
            // InvalidCastException.
            switch (connectionId - ValueTable.Get(5244))
            {
                // Case 0 receives the window itself, so the cast is to MainWindow. Closing takes a
                // CancelEventHandler, which lets Window_Closing stop the close by setting Cancel
                // on its event args. Loaded runs Window_Loaded once the window has been loaded.
                case 0:
                    ((MainWindow)target).Closing += new CancelEventHandler(Window_Closing);
                    ((MainWindow)target).Loaded += new RoutedEventHandler(Window_Loaded);
                    return;
                // Cases 1 and 2 attach actions to MenuItems without storing them, so no field
                // refers to these items and the subscriptions are their only link to this class.
                case 1:
                    ((MenuItem)target).Click += new RoutedEventHandler(removeImageFromSelectedDrawingObjectAction);
                    return;
                case 2:
                    ((MenuItem)target).Click += new RoutedEventHandler(directlyDeleteSelectedDrawingObjectAction);
                    return;
                // Cases 3 to 11 attach Executed handlers to CommandBindings rather than to
                // controls. A binding's handler runs whenever its routed command is executed
                // within the binding's scope, whatever raised the command, so one handler covers
                // every source of that command.
                case 3:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(NewCmdExecuted);
                    return;
                case 4:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(OpenCmdExecuted);
                    return;
                case 5:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(SaveCmdExecuted);
                    return;
                case 6:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(SaveAsCmdExecuted);
                    return;
                case 7:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(PrintCmdExecuted);
                    return;
                case 8:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(CloseCmdExecuted);
                    return;
                case 9:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(HelpCmdExecuted);
                    return;
                case 10:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(UndoCmdExecuted);
                    return;
                case 11:
                    ((CommandBinding)target).Executed += new ExecutedRoutedEventHandler(RedoCmdExecuted);
                    return;
                case 12:
                    // Cases 12 and 13 only keep references to layout elements and subscribe to
                    // nothing, so these fields exist to be read by other code in MainWindow.
                    mainGrid = (Grid)target;
                    return;
                case 13:
                    mainMenu = (Menu)target;
                    return;
                case 14:
                    ((MenuItem)target).Click += new RoutedEventHandler(ExportAsCmdExecuted);
                    return;
                case 15:
                    ((MenuItem)target).Click += new RoutedEventHandler(EditDescriptionCmdExecuted);
                    return;
                case 16:
                    // Cases 16 and 17 store two MenuItems for later access and attach no handler
                    // to either.
                    fileMenuItem = (MenuItem)target;
                    return;
                case 17:
                    editMenuItem = (MenuItem)target;
                    return;
                case 18:
                    ((MenuItem)target).Click += new RoutedEventHandler(QuickStartVideo_Click);
                    return;
                case 19:
                    ((MenuItem)target).Click += new RoutedEventHandler(SupportWebpage_Click);
                    return;
                case 20:
                    ((MenuItem)target).Click += new RoutedEventHandler(RegisterTurboCollage_Click);
                    return;
                case 21:
                    ((MenuItem)target).Click += new RoutedEventHandler(PurchaseTurboCollage_Click);
                    return;
                case 22:
                    ((MenuItem)target).Click += new RoutedEventHandler(CheckForUpdates_Click);
                    return;
                case 23:
                    ((MenuItem)target).Click += new RoutedEventHandler(AboutTurboCollage_Click);
                    return;
                case 24:
                    ((Button)target).Click += new RoutedEventHandler(showPicturesTabAction);
                    return;
                case 25:
                    ((Button)target).Click += new RoutedEventHandler(showGridsTabAction);
                    return;
                case 26:
                    ((Button)target).Click += new RoutedEventHandler(showShapesTabAction);
                    return;
                case 27:
                    ((Button)target).Click += new RoutedEventHandler(showPictureFramesTabViewAction);
                    return;
                case 28:
                    ((Button)target).Click += new RoutedEventHandler(showAddTextTabAction);
                    return;
                case 29:
                    ((Button)target).Click += new RoutedEventHandler(showTemplatesWebpageAction);
                    return;
                case 30:
                    ((Button)target).Click += new RoutedEventHandler(openSizePanelAction);
                    return;
                case 31:
                    // From this case on, many cases both keep the element in a field and subscribe
                    // to it. Other code can then change the control through the field while the
                    // handler reacts to clicks.
                    openButton = (Button)target;
                    openButton.Click += new RoutedEventHandler(showPageMenuAction);
                    return;
                case 32:
                    // Cases 32 to 36 connect the page actions (add an empty page, duplicate,
                    // delete, lower and increase the page number) to MenuItems whose field names
                    // do not match those actions. What a click does is set by the attached
                    // handler, so trace behaviour through the handler, not the field name.
                    exitMenuItem = (MenuItem)target;
                    exitMenuItem.Click += new RoutedEventHandler(addNewEmptyPageAction);
                    return;
                case 33:
                    helpMenuItem = (MenuItem)target;
                    helpMenuItem.Click += new RoutedEventHandler(duplicateCurrentPageAction);
                    return;
                case 34:
                    aboutMenuItem = (MenuItem)target;
                    aboutMenuItem.Click += new RoutedEventHandler(deleteCurrentPageAction);
                    return;
                case 35:
                    saveMenuItem = (MenuItem)target;
                    saveMenuItem.Click += new RoutedEventHandler(lowerCurrentPageNumberAction);
                    return;
                case 36:
                    resetMenuItem = (MenuItem)target;
                    resetMenuItem.Click += new RoutedEventHandler(increaseCurrentPageNumberAction);
                    return;
                case 37:
                    ((Button)target).Click += new RoutedEventHandler(selectPageBackgroundTabAction);
                    return;
                case 38:
                    // Case 38 reuses the purchase handler from case 21, so this Button and that
                    // MenuItem run the same action.
                    startButton = (Button)target;
                    startButton.Click += new RoutedEventHandler(PurchaseTurboCollage_Click);
                    return;
                case 39:
                    ((Button)target).Click += new RoutedEventHandler(ExportAsCmdExecuted);
                    return;
                // Printing from this Button goes through PrintCmdExecutedFromToolbar instead of
                // PrintCmdExecuted from case 7. A Click handler must match RoutedEventHandler,
                // while a command binding's handler takes ExecutedRoutedEventArgs.
                case 40:
                    ((Button)target).Click += new RoutedEventHandler(PrintCmdExecutedFromToolbar);
                    return;
                case 41:
                    // Cases 41 to 53 keep the TabControl, its TabItems and the ListBoxes between
                    // them in fields, so other code can select a tab or fill a list through the
                    // reference.
                    mainTabs = (TabControl)target;
                    return;
                case 42:
                    overviewTab = (TabItem)target;
                    return;
                case 43:
                    statusLabel2 = (Label)target;
                    return;
                case 44:
                    browseButton = (Button)target;
                    browseButton.Click += new RoutedEventHandler(addImagesAction);
                    return;
                case 45:
                    stopButton = (Button)target;
                    stopButton.Click += new RoutedEventHandler(deleteImagesAction);
                    return;
                case 46:
                    // The image ListBox gets four handlers. Drop fires only if AllowDrop is true
                    // on the list, and this method does not set it. MouseMove fires on every
                    // pointer movement over the list, so its handler runs very often.
                    // MouseDoubleClick uses a handler separate from the one the other three lists
                    // share.
                    imageBrowser = (ListBox)target;
                    imageBrowser.Drop += new DragEventHandler(imageBrowser_Drop);
                    imageBrowser.KeyDown += new KeyEventHandler(imageBrowser_KeyDown);
                    imageBrowser.MouseMove += new MouseEventHandler(imageBrowser_MouseMove);
                    imageBrowser.MouseDoubleClick += new MouseButtonEventHandler(picturesListBox_MouseDoubleClick);
                    return;
                case 47:
                    devicesTab = (TabItem)target;
                    return;
                case 48:
                    // Cases 48, 50 and 52 give each list its own MouseMove handler but share
                    // listBox_MouseDoubleClick. That shared handler receives the raising ListBox
                    // as sender, which is what distinguishes the three lists.
                    deviceList = (ListBox)target;
                    deviceList.MouseMove += new MouseEventHandler(gridsBrowser_MouseMove);
                    deviceList.MouseDoubleClick += new MouseButtonEventHandler(listBox_MouseDoubleClick);
                    return;
                case 49:
                    channelsTab = (TabItem)target;
                    return;
                case 50:
                    channelList = (ListBox)target;
                    channelList.MouseMove += new MouseEventHandler(shapesBrowser_MouseMove);
                    channelList.MouseDoubleClick += new MouseButtonEventHandler(listBox_MouseDoubleClick);
                    return;
                case 51:
                    settingsTab = (TabItem)target;
                    return;
                case 52:
                    settingsList = (ListBox)target;
                    settingsList.MouseMove += new MouseEventHandler(imageFramesBrowser_MouseMove);
                    settingsList.MouseDoubleClick += new MouseButtonEventHandler(listBox_MouseDoubleClick);
                    return;
                case 53:
                    logTab = (TabItem)target;
                    return;
                case 54:
                    ((Button)target).Click += new RoutedEventHandler(addHeadingTextAction);
                    return;
                case 55:
                    ((Button)target).Click += new RoutedEventHandler(addBodyTextAction);
                    return;
                case 56:
                    optionsPanel = (StackPanel)target;
                    return;
                case 57:
                    // TextChanged fires on every change to the box's text, including text assigned
                    // from code. contentTextBox_TextChanged therefore also runs when other code
                    // sets ContentTextBox.Text.
                    ContentTextBox = (TextBox)target;
                    ContentTextBox.TextChanged += new TextChangedEventHandler(contentTextBox_TextChanged);
                    return;
                case 58:
                    nameLabel = (Label)target;
                    return;
                case 59:
                    sidePanel = (StackPanel)target;
                    return;
                case 60:
                    // Cases 60 to 62 send the SelectionChanged events of three ComboBoxes to the
                    // font family, style and weight actions, whatever the field names suggest.
                    // SelectionChanged also fires when the selection is changed from code, so
                    // these handlers run during programmatic updates too.
                    modeComboBox = (ComboBox)target;
                    modeComboBox.SelectionChanged += new SelectionChangedEventHandler(changeFontFamilyAction);
                    return;
                case 61:
                    portComboBox = (ComboBox)target;
                    portComboBox.SelectionChanged += new SelectionChangedEventHandler(changeFontStyleAction);
                    return;
                case 62:
                    rateComboBox = (ComboBox)target;
                    rateComboBox.SelectionChanged += new SelectionChangedEventHandler(changeFontWeightAction);
                    return;
                case 63:
                    applyButton = (Button)target;
                    // Case 63 connects a Button to the text colour action. Case 64 stores a
                    // Rectangle with no handler, so code can change it through ColorSwatch.
                    applyButton.Click += new RoutedEventHandler(changeTextColorAction);
                    return;
                case 64:
                    ColorSwatch = (Rectangle)target;
                    return;
                case 65:
                    FontSizeComboBox = (ComboBox)target;
                    // ComboBox has no TextChanged event of its own. An editable ComboBox's inner
                    // text box raises the bubbling TextBoxBase.TextChangedEvent, and AddHandler
                    // catches it on the ComboBox. changeFontSizeAction therefore runs on each
                    // keystroke in the size box, not only when a list item is chosen.
                    FontSizeComboBox.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(changeFontSizeAction));
                    return;
                case 66:
                    // The four RadioButtons in cases 66 to 69 share changeTextAlignmentAction and
                    // subscribe only to Checked. Each switch therefore raises the handler once,
                    // for the newly checked button, and that button arrives as sender.
                    lowPriorityRadio = (RadioButton)target;
                    lowPriorityRadio.Checked += new RoutedEventHandler(changeTextAlignmentAction);
                    return;
                case 67:
                    mediumPriorityRadio = (RadioButton)target;
                    mediumPriorityRadio.Checked += new RoutedEventHandler(changeTextAlignmentAction);
                    return;
                case 68:
                    highPriorityRadio = (RadioButton)target;
                    highPriorityRadio.Checked += new RoutedEventHandler(changeTextAlignmentAction);
                    return;
                case 69:
                    noPriorityRadio = (RadioButton)target;
                    noPriorityRadio.Checked += new RoutedEventHandler(changeTextAlignmentAction);
                    return;
                case 70:
                    // Cases 70, 72, 74 and 79 keep TabItems in fields, and each sits next to the
                    // controls the following cases connect.
                    calibrationTab = (TabItem)target;
                    return;
                case 71:
                    // Slider ValueChanged is a RoutedPropertyChangedEventHandler<double>, so the
                    // handler gets both OldValue and NewValue. It fires on every value change
                    // while dragging, including changes made from code.
                    OpacitySlider2 = (Slider)target;
                    OpacitySlider2.ValueChanged += new RoutedPropertyChangedEventHandler<double>(changeOpacityAction);
                    return;
                case 72:
                    levelTab = (TabItem)target;
                    return;
                case 73:
                    offsetSlider = (Slider)target;
                    offsetSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(changeGridSpacingAction);
                    return;
                case 74:
                    advancedTab = (TabItem)target;
                    return;
                case 75:
                    // Checked and Unchecked both go to changeBackgroundIsTransparentAction, so the
                    // handler runs on every toggle and must read IsChecked to learn the new state.
                    enableCheckBox = (CheckBox)target;
                    enableCheckBox.Checked += new RoutedEventHandler(changeBackgroundIsTransparentAction);
                    enableCheckBox.Unchecked += new RoutedEventHandler(changeBackgroundIsTransparentAction);
                    return;
                case 76:
                    calibrateButton = (Button)target;
                    calibrateButton.Click += new RoutedEventHandler(changeBackgroundColorAction);
                    return;
                case 77:
                    meterRect = (Rectangle)target;
                    return;
                case 78:
                    thresholdSlider = (Slider)target;
                    thresholdSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(changeBackgroundOpacityAction);
                    return;
                case 79:
                    historyTab = (TabItem)target;
                    return;
                case 80:
                    thresholdLabel = (Label)target;
                    return;
                case 81:
                    // The five colour Buttons in cases 81, 84, 87, 90 and 93 share
                    // additionalColorPickerAction. The Button arrives as sender, and that is the
                    // only way the handler can tell which colour is being picked. Each Button is
                    // also kept in a field next to a Rectangle and a Label that receive no
                    // handlers.
                    BorderColorButton = (Button)target;
                    BorderColorButton.Click += new RoutedEventHandler(additionalColorPickerAction);
                    return;
                case 82:
                    gainIndicator = (Rectangle)target;
                    return;
                case 83:
                    gainLabel = (Label)target;
                    return;
                case 84:
                    FillColorButton = (Button)target;
                    FillColorButton.Click += new RoutedEventHandler(additionalColorPickerAction);
                    return;
                case 85:
                    offsetIndicator = (Rectangle)target;
                    return;
                case 86:
                    offsetLabel = (Label)target;
                    return;
                case 87:
                    ShadowColorButton = (Button)target;
                    ShadowColorButton.Click += new RoutedEventHandler(additionalColorPickerAction);
                    return;
                case 88:
                    thresholdIndicator = (Rectangle)target;
                    return;
                case 89:
                    levelLabel = (Label)target;
                    return;
                case 90:
                    GlowColorButton = (Button)target;
                    GlowColorButton.Click += new RoutedEventHandler(additionalColorPickerAction);
                    return;
                case 91:
                    levelIndicator = (Rectangle)target;
                    return;
                case 92:
                    rateLabel = (Label)target;
                    return;
                case 93:
                    OutlineColorButton = (Button)target;
                    OutlineColorButton.Click += new RoutedEventHandler(additionalColorPickerAction);
                    return;
                case 94:
                    rateIndicator = (Rectangle)target;
                    return;
                case 95:
                    modeLabel = (Label)target;
                    return;
                case 96:
                    // The five Sliders in cases 96, 98, 100, 102 and 104 share
                    // additionalSliderAction. Like the colour Buttons, they are told apart only by
                    // sender, and each fires on every value change.
                    OpacitySlider = (Slider)target;
                    OpacitySlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(additionalSliderAction);
                    return;
                case 97:
                    volumeLabel = (Label)target;
                    return;
                case 98:
                    RotationSlider = (Slider)target;
                    RotationSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(additionalSliderAction);
                    return;
                case 99:
                    balanceLabel = (Label)target;
                    return;
                case 100:
                    ScaleSlider = (Slider)target;
                    ScaleSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(additionalSliderAction);
                    return;
                case 101:
                    brightnessLabel = (Label)target;
                    return;
                case 102:
                    SpacingSlider = (Slider)target;
                    SpacingSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(additionalSliderAction);
                    return;
                case 103:
                    contrastLabel = (Label)target;
                    return;
                case 104:
                    BlurSlider = (Slider)target;
                    BlurSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(additionalSliderAction);
                    return;
                case 105:
                    previewBorder = (Border)target;
                    return;
                case 106:
                    moveUpButton = (Button)target;
                    // Cases 106 to 108 connect the start, confirm and cancel steps of cropping to
                    // Buttons whose field names describe other actions. Only the handler fixes the
                    // behaviour.
                    moveUpButton.Click += new RoutedEventHandler(startCrop);
                    return;
                case 107:
                    moveDownButton = (Button)target;
                    moveDownButton.Click += new RoutedEventHandler(cropOk);
                    return;
                case 108:
                    addButton = (Button)target;
                    addButton.Click += new RoutedEventHandler(cropCancel);
                    return;
                case 109:
                    removeButton = (Button)target;
                    removeButton.Click += new RoutedEventHandler(showAdditionalSettingsTabViewAction);
                    return;
                case 110:
                    editButton = (Button)target;
                    editButton.Click += new RoutedEventHandler(gridSpacingButtonClickedAction);
                    return;
                case 111:
                    copyButton = (Button)target;
                    copyButton.Click += new RoutedEventHandler(gridColorPickerClickedAction);
                    return;
                case 112:
                    ColorSwatch2 = (Rectangle)target;
                    return;
                case 113:
                    // Cases 113 to 121 connect the opacity action, the four stacking-order moves,
                    // duplicate, delete and crop zoom in and out to Buttons, again named
                    // differently from their handlers.
                    zoomInButton = (Button)target;
                    zoomInButton.Click += new RoutedEventHandler(opacityButtonClickedAction);
                    return;
                case 114:
                    zoomOutButton = (Button)target;
                    zoomOutButton.Click += new RoutedEventHandler(moveSelectedDrawingObjectUp);
                    return;
                case 115:
                    panLeftButton = (Button)target;
                    panLeftButton.Click += new RoutedEventHandler(moveSelectedDrawingObjectDown);
                    return;
                case 116:
                    panRightButton = (Button)target;
                    panRightButton.Click += new RoutedEventHandler(moveSelectedDrawingObjectToTop);
                    return;
                case 117:
                    fitButton = (Button)target;
                    fitButton.Click += new RoutedEventHandler(moveSelectedDrawingObjectToBottom);
                    return;
                case 118:
                    helpButton = (Button)target;
                    helpButton.Click += new RoutedEventHandler(duplicateSelectedObjectAction);
                    return;
                case 119:
                    nextButton = (Button)target;
                    nextButton.Click += new RoutedEventHandler(deleteSelectedObjectAction);
                    return;
                case 120:
                    previousButton = (Button)target;
                    previousButton.Click += new RoutedEventHandler(cropZoomInAction);
                    return;
                case 121:
                    confirmButton = (Button)target;
                    confirmButton.Click += new RoutedEventHandler(cropZoomOutAction);
                    return;
                case 122:
                    LockUnlockButton = (Button)target;
                    // LockUnlockButton is kept in a field as well as subscribed, so other code can
                    // update the Button through that field, while the menu items in cases 123 and
                    // 124 lock or unlock everything at once.
                    LockUnlockButton.Click += new RoutedEventHandler(lockUnlockButtonClickAction);
                    return;
                case 123:
                    ((MenuItem)target).Click += new RoutedEventHandler(lockAllAction);
                    return;
                case 124:
                    ((MenuItem)target).Click += new RoutedEventHandler(unlockAllAction);
                    return;
                case 125:
                    detailBorder = (Border)target;
                    return;
                case 126:
                    ((Grid)target).KeyDown += new KeyEventHandler(onScreenDrawingView_KeyDown);
                    return;
                case 127:
                    // Case 127 only stores the DrawingCanvas and attaches nothing here.
                    drawingCanvas = (DrawingCanvas)target;
                    return;
                case 128:
                    LayerList = (ListBox)target;
                    // SelectionChanged on LayerList also fires when the selection is changed from
                    // code, so layersListBox_SelectionChanged runs on programmatic selection too.
                    LayerList.SelectionChanged += new SelectionChangedEventHandler(layersListBox_SelectionChanged);
                    return;
                case 129:
                    footerLabel = (Label)target;
                    return;
                case 130:
                    closeButton = (Button)target;
                    // Cases 130 and 132 connect the previous-page and next-page actions to Buttons
                    // named closeButton and helpLinkButton.
                    closeButton.Click += new RoutedEventHandler(selectPreviousPageAction);
                    return;
                case 131:
                    versionLabel = (Label)target;
                    return;
                case 132:
                    helpLinkButton = (Button)target;
                    helpLinkButton.Click += new RoutedEventHandler(selectNextPageAction);
                    return;
                case 133:
                    // Cases 133 to 135 only store the status bar, progress bar and status Label
                    // for other code to update.
                    bottomStatusBar = (StatusBar)target;
                    return;
                case 134:
                    downloadProgressBar = (ProgressBar)target;
                    return;
                case 135:
                    statusLabel = (Label)target;
                    return;
                default:
                    // Any id below the base or more than 135 above it ends here. No element is
                    // connected, and isInitialized is overwritten on each such call with whether
                    // ValueTable.Get(5248) is nonzero.
                    isInitialized = ValueTable.Get(5248) != 0;
                    return;
            }
        }
    }
}
