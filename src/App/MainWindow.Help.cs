using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace App
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Web pages open in the default browser: only the shell knows which program handles a
        /// URL, so the start info must use it.
        /// </summary>
        private void OpenWebPage(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        private void HelpCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OpenWebPage("https://www.product-site.example/help.html");
        }

        private void QuickStartVideo_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OpenWebPage("https://www.product-site.example/quick-start-video.html");
        }

        private void SupportWebpage_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OpenWebPage("https://www.product-site.example/support.html");
        }

        private void showTemplatesWebpageAction(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OpenWebPage("https://www.product-site.example/templates.html");
        }

        /// <summary>
        /// The register dialog reads the licence state itself when it loads, so it shows the trial
        /// or the registered edition.
        /// </summary>
        private void Register_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            RegisterWindow dialog = new RegisterWindow();
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the same web store page as the register dialog's store buttons.
        /// </summary>
        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            OpenWebPage("https://store.example/buy-designer-windows.html?source=windowsapp&utm_source=winapp&utm_medium=ez2winapp&utm_campaign=ez2winapp_purchasenow");
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            if (isInputLocked)
            {
                return;
            }

            AboutWindow dialog = new AboutWindow();
            dialog.Owner = this;
            dialog.ShowDialog();
        }
    }
}
