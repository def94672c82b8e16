/*
 * Update-download dialog whose cancel and install buttons each hand off to the owning MainWindow,
 * then close this window.
 */
using System.Windows;

namespace App
{
    /// <summary>
    /// Interaction logic for UpdateDownloadWindow.xaml
    /// </summary>
    public partial class UpdateDownloadWindow : Window
    {
        public UpdateDownloadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Owner must be a MainWindow, or the cast throws.
        /// </summary>
        private void CancelDownload(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).NoOperation();
            
            this.Close();
        }

        private void InstallUpdate(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).LaunchSetupAndExit();

            this.Close();  
        }
    }
}
