/*
 * Fills the about dialog on construction: License.GetState picks one of five license messages and
 * CodeFormatter supplies the version line, while two click handlers open credit pages.
 */
using System.Diagnostics;
using System.Windows;

namespace App{
public partial class AboutWindow : Window
{
public AboutWindow()
{
InitializeComponent();

// A state matching none of the five branches leaves LicenseText as the XAML set it.
ZoomLevel l = License.GetState();
if (l == ZoomLevel.Zoom25)
{
LicenseText.Text = "You are running trial version of ObdaTia.";
}
else if (l == ZoomLevel.Zoom32)
{
LicenseText.Text = "Registered to:sample user";
}
else if (l == ZoomLevel.Zoom30)
{
LicenseText.Text = "You are using a registered copy of ObdaTia [Professional Edition].";
}
else if (l == ZoomLevel.Zoom28)
{
LicenseText.Text = "You are using a registered copy of ObdaTia [Advanced Edition].";
}
else if (l == ZoomLevel.Zoom20)
{
LicenseText.Text = "You are using a registered copy of ObdaTia [Home Edition].";
}
VersionText.Text = "Version " + CodeFormatter.GetSoftwareVersion();
}

private void credits_Click(object sender, RoutedEventArgs e)
{
// UseShellExecute lets the shell open the address in the default browser, rather than trying to
// run it as a program.
System.Diagnostics.Process.Start(new ProcessStartInfo("https://www.product-site.example/credits-windows.txt") { UseShellExecute = true });
}

private void creditsfonts_Click(object sender, RoutedEventArgs e)
{
System.Diagnostics.Process.Start(new ProcessStartInfo("https://www.product-site.example/credits-fonts.txt") { UseShellExecute = true });
}
}
}
