using System.Windows;
using System.Windows.Controls;

namespace Layout
{
    /// <summary>
    /// Interaction logic for UpdateProgressWindow.xaml
    /// </summary>
    public partial class UpdateProgressWindow : Window
    {
        public UpdateProgressWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Owner must be the MainWindow before this is shown; a missing or other owner makes the
        /// cast fail.
        /// </summary>
        private void CancelDownload(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).EmptyHook();
            
            this.Close();
        }

        private void InstallUpdate(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).LaunchSetupAndExit();

            this.Close();  
        }
    }
}
