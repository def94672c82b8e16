namespace App {
    
    
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            default:
                this.isBusy = true;
                break;
            case 1:
                ((MainWindow)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
                ((MainWindow)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                break;
            case 2:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.removeImageFromSelectedDrawingObjectAction);
                break;
            case 3:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.directlyDeleteSelectedDrawingObjectAction);
                break;
            case 4:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.NewCmdExecuted);
                break;
            case 5:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.OpenCmdExecuted);
                break;
            case 6:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveCmdExecuted);
                break;
            case 7:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.SaveAsCmdExecuted);
                break;
            case 8:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.PrintCmdExecuted);
                break;
            case 9:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CloseCmdExecuted);
                break;
            case 10:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.HelpCmdExecuted);
                break;
            case 11:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.UndoCmdExecuted);
                break;
            case 12:
                ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.RedoCmdExecuted);
                break;
            case 13:
                this.mainGrid = ((System.Windows.Controls.Grid)(target));
                break;
            case 14:
                this.mainMenu = ((System.Windows.Controls.Menu)(target));
                break;
            case 15:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.ExportAsCmdExecuted);
                break;
            case 16:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.EditDescriptionCmdExecuted);
                break;
            case 17:
                this.fileMenuItem = ((System.Windows.Controls.MenuItem)(target));
                break;
            case 18:
                this.viewMenuItem = ((System.Windows.Controls.MenuItem)(target));
                break;
            case 19:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.QuickStartVideo_Click);
                break;
            case 20:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.SupportWebpage_Click);
                break;
            case 21:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.RegisterTurboCollage_Click);
                break;
            case 22:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.PurchaseTurboCollage_Click);
                break;
            case 23:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckForUpdates_Click);
                break;
            case 24:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.AboutTurboCollage_Click);
                break;
            case 25:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showPicturesTabAction);
                break;
            case 26:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showGridsTabAction);
                break;
            case 27:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showShapesTabAction);
                break;
            case 28:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showPictureFramesTabViewAction);
                break;
            case 29:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showAddTextTabAction);
                break;
            case 30:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.showTemplatesWebpageAction);
                break;
            case 31:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.openSizePanelAction);
                break;
            case 32:
                this.newButton = ((System.Windows.Controls.Button)(target));
                this.newButton.Click += new System.Windows.RoutedEventHandler(this.showPageMenuAction);
                break;
            case 33:
                this.openMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.openMenuItem.Click += new System.Windows.RoutedEventHandler(this.addNewEmptyPageAction);
                break;
            case 34:
                this.saveMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.saveMenuItem.Click += new System.Windows.RoutedEventHandler(this.duplicateCurrentPageAction);
                break;
            case 35:
                this.saveAsMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.saveAsMenuItem.Click += new System.Windows.RoutedEventHandler(this.deleteCurrentPageAction);
                break;
            case 36:
                this.exportMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.exportMenuItem.Click += new System.Windows.RoutedEventHandler(this.lowerCurrentPageNumberAction);
                break;
            case 37:
                this.checkUpdatesMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.checkUpdatesMenuItem.Click += new System.Windows.RoutedEventHandler(this.increaseCurrentPageNumberAction);
                break;
            case 38:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.selectPageBackgroundTabAction);
                break;
            case 39:
                this.printButton = ((System.Windows.Controls.Button)(target));
                this.printButton.Click += new System.Windows.RoutedEventHandler(this.PurchaseTurboCollage_Click);
                break;
            case 40:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ExportAsCmdExecuted);
                break;
            case 41:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.PrintCmdExecutedFromToolbar);
                break;
            case 42:
                this.OptionsTabs = ((System.Windows.Controls.TabControl)(target));
                break;
            case 43:
                this.fontsTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 44:
                this.titleLabel = ((System.Windows.Controls.Label)(target));
                break;
            case 45:
                this.undoButton = ((System.Windows.Controls.Button)(target));
                this.undoButton.Click += new System.Windows.RoutedEventHandler(this.addImagesAction);
                break;
            case 46:
                this.redoButton = ((System.Windows.Controls.Button)(target));
                this.redoButton.Click += new System.Windows.RoutedEventHandler(this.deleteImagesAction);
                break;
            case 47:
                this.ImageBrowser = ((System.Windows.Controls.ListBox)(target));
                this.ImageBrowser.Drop += new System.Windows.DragEventHandler(this.imageBrowser_Drop);
                this.ImageBrowser.KeyDown += new System.Windows.Input.KeyEventHandler(this.imageBrowser_KeyDown);
                this.ImageBrowser.MouseMove += new System.Windows.Input.MouseEventHandler(this.imageBrowser_MouseMove);
                this.ImageBrowser.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.picturesListBox_MouseDoubleClick);
                break;
            case 48:
                this.clipartTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 49:
                this.clipartList = ((System.Windows.Controls.ListBox)(target));
                this.clipartList.MouseMove += new System.Windows.Input.MouseEventHandler(this.gridsBrowser_MouseMove);
                this.clipartList.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.listBox_MouseDoubleClick);
                break;
            case 50:
                this.templatesTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 51:
                this.templateList = ((System.Windows.Controls.ListBox)(target));
                this.templateList.MouseMove += new System.Windows.Input.MouseEventHandler(this.shapesBrowser_MouseMove);
                this.templateList.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.listBox_MouseDoubleClick);
                break;
            case 52:
                this.imagesTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 53:
                this.imageList = ((System.Windows.Controls.ListBox)(target));
                this.imageList.MouseMove += new System.Windows.Input.MouseEventHandler(this.imageFramesBrowser_MouseMove);
                this.imageList.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.listBox_MouseDoubleClick);
                break;
            case 54:
                this.colorsTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 55:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.addHeadingTextAction);
                break;
            case 56:
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.addBodyTextAction);
                break;
            case 57:
                this.colorPanel = ((System.Windows.Controls.StackPanel)(target));
                break;
            case 58:
                this.hexInput = ((System.Windows.Controls.TextBox)(target));
                this.hexInput.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.contentTextBox_TextChanged);
                break;
            case 59:
                this.hexLabel = ((System.Windows.Controls.Label)(target));
                break;
            case 60:
                this.opacityPanel = ((System.Windows.Controls.StackPanel)(target));
                break;
            case 61:
                this.fontFamilyBox = ((System.Windows.Controls.ComboBox)(target));
                this.fontFamilyBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.changeFontFamilyAction);
                break;
            case 62:
                this.lineSpacingBox = ((System.Windows.Controls.ComboBox)(target));
                this.lineSpacingBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.changeFontStyleAction);
                break;
            case 63:
                this.alignmentBox = ((System.Windows.Controls.ComboBox)(target));
                this.alignmentBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.changeFontWeightAction);
                break;
            case 64:
                this.applyFontButton = ((System.Windows.Controls.Button)(target));
                this.applyFontButton.Click += new System.Windows.RoutedEventHandler(this.changeTextColorAction);
                break;
            case 65:
                this.previewRectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 66:
                this.pointSizeBox = ((System.Windows.Controls.ComboBox)(target));
                this.pointSizeBox.AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new System.Windows.Controls.TextChangedEventHandler(this.changeFontSizeAction));
                break;
            case 67:
                this.alignLeftRadio = ((System.Windows.Controls.RadioButton)(target));
                this.alignLeftRadio.Checked += new System.Windows.RoutedEventHandler(this.changeTextAlignmentAction);
                break;
            case 68:
                this.alignCenterRadio = ((System.Windows.Controls.RadioButton)(target));
                this.alignCenterRadio.Checked += new System.Windows.RoutedEventHandler(this.changeTextAlignmentAction);
                break;
            case 69:
                this.alignRightRadio = ((System.Windows.Controls.RadioButton)(target));
                this.alignRightRadio.Checked += new System.Windows.RoutedEventHandler(this.changeTextAlignmentAction);
                break;
            case 70:
                this.alignJustifyRadio = ((System.Windows.Controls.RadioButton)(target));
                this.alignJustifyRadio.Checked += new System.Windows.RoutedEventHandler(this.changeTextAlignmentAction);
                break;
            case 71:
                this.opacityTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 72:
                this.OpacitySlider = ((System.Windows.Controls.Slider)(target));
                this.OpacitySlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.changeOpacityAction);
                break;
            case 73:
                this.shadowTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 74:
                this.shadowSlider = ((System.Windows.Controls.Slider)(target));
                this.shadowSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.changeGridSpacingAction);
                break;
            case 75:
                this.effectsTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 76:
                this.TransparentBackgroundBox = ((System.Windows.Controls.CheckBox)(target));
                this.TransparentBackgroundBox.Checked += new System.Windows.RoutedEventHandler(this.changeBackgroundIsTransparentAction);
                this.TransparentBackgroundBox.Unchecked += new System.Windows.RoutedEventHandler(this.changeBackgroundIsTransparentAction);
                break;
            case 77:
                this.resetColorButton = ((System.Windows.Controls.Button)(target));
                this.resetColorButton.Click += new System.Windows.RoutedEventHandler(this.changeBackgroundColorAction);
                break;
            case 78:
                this.primaryColorSwatch = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 79:
                this.blurSlider = ((System.Windows.Controls.Slider)(target));
                this.blurSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.changeBackgroundOpacityAction);
                break;
            case 80:
                this.transparencyTab = ((System.Windows.Controls.TabItem)(target));
                break;
            case 81:
                this.transparencyLabel = ((System.Windows.Controls.Label)(target));
                break;
            case 82:
                this.swatch1Button = ((System.Windows.Controls.Button)(target));
                this.swatch1Button.Click += new System.Windows.RoutedEventHandler(this.additionalColorPickerAction);
                break;
            case 83:
                this.swatch1Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 84:
                this.swatch1Label = ((System.Windows.Controls.Label)(target));
                break;
            case 85:
                this.swatch2Button = ((System.Windows.Controls.Button)(target));
                this.swatch2Button.Click += new System.Windows.RoutedEventHandler(this.additionalColorPickerAction);
                break;
            case 86:
                this.swatch2Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 87:
                this.swatch2Label = ((System.Windows.Controls.Label)(target));
                break;
            case 88:
                this.swatch3Button = ((System.Windows.Controls.Button)(target));
                this.swatch3Button.Click += new System.Windows.RoutedEventHandler(this.additionalColorPickerAction);
                break;
            case 89:
                this.swatch3Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 90:
                this.swatch3Label = ((System.Windows.Controls.Label)(target));
                break;
            case 91:
                this.swatch4Button = ((System.Windows.Controls.Button)(target));
                this.swatch4Button.Click += new System.Windows.RoutedEventHandler(this.additionalColorPickerAction);
                break;
            case 92:
                this.swatch4Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 93:
                this.swatch4Label = ((System.Windows.Controls.Label)(target));
                break;
            case 94:
                this.swatch5Button = ((System.Windows.Controls.Button)(target));
                this.swatch5Button.Click += new System.Windows.RoutedEventHandler(this.additionalColorPickerAction);
                break;
            case 95:
                this.swatch5Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 96:
                this.sliderLabel1 = ((System.Windows.Controls.Label)(target));
                break;
            case 97:
                this.sliderA = ((System.Windows.Controls.Slider)(target));
                this.sliderA.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.additionalSliderAction);
                break;
            case 98:
                this.sliderLabel2 = ((System.Windows.Controls.Label)(target));
                break;
            case 99:
                this.sliderB = ((System.Windows.Controls.Slider)(target));
                this.sliderB.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.additionalSliderAction);
                break;
            case 100:
                this.sliderLabel3 = ((System.Windows.Controls.Label)(target));
                break;
            case 101:
                this.sliderC = ((System.Windows.Controls.Slider)(target));
                this.sliderC.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.additionalSliderAction);
                break;
            case 102:
                this.sliderLabel4 = ((System.Windows.Controls.Label)(target));
                break;
            case 103:
                this.sliderD = ((System.Windows.Controls.Slider)(target));
                this.sliderD.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.additionalSliderAction);
                break;
            case 104:
                this.sliderLabel5 = ((System.Windows.Controls.Label)(target));
                break;
            case 105:
                this.sliderE = ((System.Windows.Controls.Slider)(target));
                this.sliderE.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.additionalSliderAction);
                break;
            case 106:
                this.previewBorder = ((System.Windows.Controls.Border)(target));
                break;
            case 107:
                this.zoomInButton = ((System.Windows.Controls.Button)(target));
                this.zoomInButton.Click += new System.Windows.RoutedEventHandler(this.startCrop);
                break;
            case 108:
                this.zoomOutButton = ((System.Windows.Controls.Button)(target));
                this.zoomOutButton.Click += new System.Windows.RoutedEventHandler(this.cropOk);
                break;
            case 109:
                this.rotateLeftButton = ((System.Windows.Controls.Button)(target));
                this.rotateLeftButton.Click += new System.Windows.RoutedEventHandler(this.cropCancel);
                break;
            case 110:
                this.rotateRightButton = ((System.Windows.Controls.Button)(target));
                this.rotateRightButton.Click += new System.Windows.RoutedEventHandler(this.showAdditionalSettingsTabViewAction);
                break;
            case 111:
                this.flipButton = ((System.Windows.Controls.Button)(target));
                this.flipButton.Click += new System.Windows.RoutedEventHandler(this.gridSpacingButtonClickedAction);
                break;
            case 112:
                this.deleteButton = ((System.Windows.Controls.Button)(target));
                this.deleteButton.Click += new System.Windows.RoutedEventHandler(this.gridColorPickerClickedAction);
                break;
            case 113:
                this.ColorSwatch = ((System.Windows.Shapes.Rectangle)(target));
                break;
            case 114:
                this.duplicateButton = ((System.Windows.Controls.Button)(target));
                this.duplicateButton.Click += new System.Windows.RoutedEventHandler(this.opacityButtonClickedAction);
                break;
            case 115:
                this.ArrangeComboBox = ((System.Windows.Controls.ComboBox)(target));
                this.ArrangeComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.moveUpDownSelectionChanged);
                break;
            case 116:
                this.moveUpButton = ((System.Windows.Controls.Button)(target));
                this.moveUpButton.Click += new System.Windows.RoutedEventHandler(this.duplicateSelectedObjectAction);
                break;
            case 117:
                this.moveDownButton = ((System.Windows.Controls.Button)(target));
                this.moveDownButton.Click += new System.Windows.RoutedEventHandler(this.deleteSelectedObjectAction);
                break;
            case 118:
                this.groupButton = ((System.Windows.Controls.Button)(target));
                this.groupButton.Click += new System.Windows.RoutedEventHandler(this.cropZoomInAction);
                break;
            case 119:
                this.ungroupButton = ((System.Windows.Controls.Button)(target));
                this.ungroupButton.Click += new System.Windows.RoutedEventHandler(this.cropZoomOutAction);
                break;
            case 120:
                this.LockButton = ((System.Windows.Controls.Button)(target));
                this.LockButton.Click += new System.Windows.RoutedEventHandler(this.lockUnlockButtonClickAction);
                break;
            case 121:
                this.aboutMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.aboutMenuItem.Click += new System.Windows.RoutedEventHandler(this.lockSelectedItemAction);
                break;
            case 122:
                this.helpMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.helpMenuItem.Click += new System.Windows.RoutedEventHandler(this.unlockSelectedItemAction);
                break;
            case 123:
                this.feedbackMenuItem = ((System.Windows.Controls.MenuItem)(target));
                this.feedbackMenuItem.Click += new System.Windows.RoutedEventHandler(this.lockAllButSelectedItemAction);
                break;
            case 124:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.lockAllAction);
                break;
            case 125:
                ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.unlockAllAction);
                break;
            case 126:
                this.statusBorder = ((System.Windows.Controls.Border)(target));
                break;
            case 127:
                ((System.Windows.Controls.Grid)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.onScreenDrawingView_KeyDown);
                break;
            case 128:
                this.Canvas = ((OnScreenDrawingView)(target));
                break;
            case 129:
                this.statusLabel = ((System.Windows.Controls.Label)(target));
                break;
            case 130:
                this.cancelButton = ((System.Windows.Controls.Button)(target));
                this.cancelButton.Click += new System.Windows.RoutedEventHandler(this.selectPreviousPageAction);
                break;
            case 131:
                this.progressLabel = ((System.Windows.Controls.Label)(target));
                break;
            case 132:
                this.closeButton = ((System.Windows.Controls.Button)(target));
                this.closeButton.Click += new System.Windows.RoutedEventHandler(this.selectNextPageAction);
                break;
            case 133:
                this.statusBar = ((System.Windows.Controls.Primitives.StatusBar)(target));
                break;
            case 134:
                this.LoadingBar = ((System.Windows.Controls.ProgressBar)(target));
                break;
            case 135:
                this.StatusLabel = ((System.Windows.Controls.Label)(target));
                break;
            }
        }
    }
}
