/*
 * At startup, checks the trial state and keeps a project file named on the command line under
 * Properties["FileToLoad"].
 */
using System;
using System.Windows;

namespace App
{
public partial class App2 : Application
{
internal const string ProjectFileExtension = ".obdatiaproj";

private void App_SessionEnding(object sender, System.Windows.SessionEndingCancelEventArgs e)
{
((MainWindow)MainWindow).HandleSessionEnding(e);
}

protected override void OnStartup(StartupEventArgs e)
{
// The trial runs from the first start.
License.IsTrialExpired();
string[] args = Environment.GetCommandLineArgs();
if (args.Length > 1)
{
// Index 0 is the program path, so only the first real argument is checked, with a case-sensitive
// extension match.
string fileName = args[1];
if (fileName.EndsWith(ProjectFileExtension))
{
Properties["FileToLoad"] = fileName;
}
}
}
}
}
