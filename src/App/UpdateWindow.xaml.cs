namespace App {
    
    
    public partial class UpdateWindow : System.Windows.Window {
        public UpdateWindow(string newVersion, string currentVersion, string releaseNotesUrl) {
            this.InitializeComponent();
            MessageText.Text = "ObdaTia " + newVersion
                        + " is now available -- you have "
                        + currentVersion + ". Would you like to install the update now?";
            if (releaseNotesUrl != null) {
                ReleaseNotesBrowser.Source = new System.Uri(releaseNotesUrl);
            }
        }
        
        public UpdateWindow() {
            this.InitializeComponent();
        }
        
        private void installUpdate(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
            ((MainWindow)this.Owner).DownloadUpdate();
        }
        
        private void remindMeLater(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
    }
}
