/*
 * Project-description editor that preloads the given text and, on confirm, passes the edited text
 * to the owning MainWindow and closes with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Layout
{
    /// <summary>
    /// Interaction logic for ProjectDescriptionWindow.xaml
    /// </summary>
    public partial class ProjectDescriptionWindow : Window
    {
        public ProjectDescriptionWindow(string projectDescription)
        {
            InitializeComponent();
            // A null description becomes an empty text box.
            if(projectDescription != null)
                DescriptionTextBox.Text = projectDescription;
            else
                DescriptionTextBox.Text = "";

            // Focus lets typing start at once.
            DescriptionTextBox.Focus();
        }

        private void SetProjectDescription_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).SetDescription(DescriptionTextBox.Text);
            this.DialogResult = true;
            this.Close();
        }
    }
}
