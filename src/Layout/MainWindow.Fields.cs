using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;


namespace Layout {
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        public const int StepZero = 0;
        
        public const int StepOne = 1;
        
        public const int StepTwo = 2;
        
        public const int StepThree = 3;
        
        public const int StepFour = 4;
        
        public const int StepFive = 5;
        
        public const int StepSix = 6;
        
        public const int StepSeven = 7;
        
        public const int StepEight = 8;
        
        private string customTitle;
        
        private Document viewModel;
        
        private bool isBusy2;
        
        private System.Collections.Generic.List<System.Windows.Controls.Button> actionButtons;
        
        private System.Collections.Generic.List<System.Windows.Shapes.Rectangle> indicators;
        
        private System.Collections.Generic.List<System.Windows.Controls.Slider> sliders;
        
        private System.Collections.Generic.List<System.Windows.Controls.Label> valueLabels;
        
        private System.Collections.Generic.List<System.Windows.Controls.Label> titleLabels;
        
        private System.Collections.Generic.List<Measurement> entries;
        
        private bool hasPendingUpdate;
        
        private bool isBusy;
        
        private bool isDirty;
        
        private System.Collections.Generic.List<LoadContext> undoStates;
        
        private System.Collections.Generic.List<LoadContext> redoStates;
        
        private string outputPath;
        
        private bool autoRefresh;
        
        private UpdateProgressWindow activeOptions;
        
        private string expectedHash;
        
        private string lastError;
        
        private System.DateTime lastUpdated;
        
        internal System.Windows.Controls.Grid mainGrid;
        
        internal System.Windows.Controls.Menu mainMenu;
        
        internal System.Windows.Controls.MenuItem fileMenuItem;
        
        internal System.Windows.Controls.MenuItem editMenuItem;
        
        internal System.Windows.Controls.Button openButton;
        
        internal System.Windows.Controls.MenuItem exitMenuItem;
        
        internal System.Windows.Controls.MenuItem helpMenuItem;
        
        internal System.Windows.Controls.MenuItem aboutMenuItem;
        
        internal System.Windows.Controls.MenuItem saveMenuItem;
        
        internal System.Windows.Controls.MenuItem resetMenuItem;
        
        internal System.Windows.Controls.Button startButton;
        
        internal System.Windows.Controls.TabControl mainTabs;
        
        internal System.Windows.Controls.TabItem overviewTab;
        
        internal System.Windows.Controls.Label statusLabel2;
        
        internal System.Windows.Controls.Button browseButton;
        
        internal System.Windows.Controls.Button stopButton;
        
        internal System.Windows.Controls.ListBox imageBrowser;
        
        internal System.Windows.Controls.TabItem devicesTab;
        
        internal System.Windows.Controls.ListBox deviceList;
        
        internal System.Windows.Controls.TabItem channelsTab;
        
        internal System.Windows.Controls.ListBox channelList;
        
        internal System.Windows.Controls.TabItem settingsTab;
        
        internal System.Windows.Controls.ListBox settingsList;
        
        internal System.Windows.Controls.TabItem logTab;
        
        internal System.Windows.Controls.StackPanel optionsPanel;
        
        internal System.Windows.Controls.TextBox ContentTextBox;
        
        internal System.Windows.Controls.Label nameLabel;
        
        internal System.Windows.Controls.StackPanel sidePanel;
        
        internal System.Windows.Controls.ComboBox modeComboBox;
        
        internal System.Windows.Controls.ComboBox portComboBox;
        
        internal System.Windows.Controls.ComboBox rateComboBox;
        
        internal System.Windows.Controls.Button applyButton;
        
        internal System.Windows.Shapes.Rectangle ColorSwatch;
        
        internal System.Windows.Controls.ComboBox FontSizeComboBox;
        
        internal System.Windows.Controls.RadioButton lowPriorityRadio;
        
        internal System.Windows.Controls.RadioButton mediumPriorityRadio;
        
        internal System.Windows.Controls.RadioButton highPriorityRadio;
        
        internal System.Windows.Controls.RadioButton noPriorityRadio;
        
        internal System.Windows.Controls.TabItem calibrationTab;
        
        internal System.Windows.Controls.Slider OpacitySlider2;
        
        internal System.Windows.Controls.TabItem levelTab;
        
        internal System.Windows.Controls.Slider offsetSlider;
        
        internal System.Windows.Controls.TabItem advancedTab;
        
        internal System.Windows.Controls.CheckBox enableCheckBox;
        
        internal System.Windows.Controls.Button calibrateButton;
        
        internal System.Windows.Shapes.Rectangle meterRect;
        
        internal System.Windows.Controls.Slider thresholdSlider;
        
        internal System.Windows.Controls.TabItem historyTab;
        
        internal System.Windows.Controls.Label thresholdLabel;
        
        internal System.Windows.Controls.Button BorderColorButton;
        
        internal System.Windows.Shapes.Rectangle gainIndicator;
        
        internal System.Windows.Controls.Label gainLabel;
        
        internal System.Windows.Controls.Button FillColorButton;
        
        internal System.Windows.Shapes.Rectangle offsetIndicator;
        
        internal System.Windows.Controls.Label offsetLabel;
        
        internal System.Windows.Controls.Button ShadowColorButton;
        
        internal System.Windows.Shapes.Rectangle thresholdIndicator;
        
        internal System.Windows.Controls.Label levelLabel;
        
        internal System.Windows.Controls.Button GlowColorButton;
        
        internal System.Windows.Shapes.Rectangle levelIndicator;
        
        internal System.Windows.Controls.Label rateLabel;
        
        internal System.Windows.Controls.Button OutlineColorButton;
        
        internal System.Windows.Shapes.Rectangle rateIndicator;
        
        internal System.Windows.Controls.Label modeLabel;
        
        internal System.Windows.Controls.Slider OpacitySlider;
        
        internal System.Windows.Controls.Label volumeLabel;
        
        internal System.Windows.Controls.Slider RotationSlider;
        
        internal System.Windows.Controls.Label balanceLabel;
        
        internal System.Windows.Controls.Slider ScaleSlider;
        
        internal System.Windows.Controls.Label brightnessLabel;
        
        internal System.Windows.Controls.Slider SpacingSlider;
        
        internal System.Windows.Controls.Label contrastLabel;
        
        internal System.Windows.Controls.Slider BlurSlider;
        
        internal System.Windows.Controls.Border previewBorder;
        
        internal System.Windows.Controls.Button moveUpButton;
        
        internal System.Windows.Controls.Button moveDownButton;
        
        internal System.Windows.Controls.Button addButton;
        
        internal System.Windows.Controls.Button removeButton;
        
        internal System.Windows.Controls.Button editButton;
        
        internal System.Windows.Controls.Button copyButton;
        
        internal System.Windows.Shapes.Rectangle ColorSwatch2;
        
        internal System.Windows.Controls.Button zoomInButton;
        
        internal System.Windows.Controls.Button zoomOutButton;
        
        internal System.Windows.Controls.Button panLeftButton;
        
        internal System.Windows.Controls.Button panRightButton;
        
        internal System.Windows.Controls.Button fitButton;
        
        internal System.Windows.Controls.Button helpButton;
        
        internal System.Windows.Controls.Button nextButton;
        
        internal System.Windows.Controls.Button previousButton;
        
        internal System.Windows.Controls.Button confirmButton;
        
        internal System.Windows.Controls.Button LockUnlockButton;
        
        internal System.Windows.Controls.Border detailBorder;
        
        internal DrawingCanvas drawingCanvas;
        
        internal System.Windows.Controls.ListBox LayerList;
        
        internal System.Windows.Controls.Label footerLabel;
        
        internal System.Windows.Controls.Button closeButton;
        
        internal System.Windows.Controls.Label versionLabel;
        
        internal System.Windows.Controls.Button helpLinkButton;
        
        internal System.Windows.Controls.Primitives.StatusBar bottomStatusBar;
        
        internal System.Windows.Controls.ProgressBar downloadProgressBar;
        
        internal System.Windows.Controls.Label statusLabel;
        
        private bool isInitialized;
    }
}
