/*
 * Getting-started window with a button that opens the online quick-start guide, a close button,
 * and a checkbox whose state is saved as a setting.
 */
using System.Windows;
using System.Windows.Controls;

namespace Layout
{
    /// <summary>
    /// Interaction logic for GettingStartedWindow.xaml
    /// </summary>
    public partial class GettingStartedWindow : Window
    {
        public GettingStartedWindow()
        {
            InitializeComponent();
        }

        private void viewQuickStart(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://ezeelink.github.io/ObdaTia/quick-start");
        }

        private void closeGettingStarted(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void dontShowAgainCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved under hideGettingStarted; the cast to bool throws if
            // IsChecked is null.
            Util.SetBoolSetting("hideGettingStarted", (bool)DontShowAgainCheckBox.IsChecked);
        }
    }
}
