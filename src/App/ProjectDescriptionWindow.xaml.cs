/*
 * Dialog that edits a project description, starting from the given text, or from an empty box when
 * it is null.
 */
using System.Windows;

namespace App
{
    public partial class ProjectDescriptionWindow : Window
    {
        public ProjectDescriptionWindow(string description)
        {
            this.InitializeComponent();
            if (description != null)
            {
                this.DescriptionTextBox.Text = description;
            }
            else
            {
                this.DescriptionTextBox.Text = "";
            }
            // Focus goes to the box so typing can begin at once.
            this.DescriptionTextBox.Focus();
        }

        /// <summary>
        /// Passes the text to the owning MainWindow, which the cast requires, then closes with a
        /// true result.
        /// </summary>
        private void SetProjectDescription_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.Owner).SetProjectDescription(this.DescriptionTextBox.Text);
            this.DialogResult = true;
            this.Close();
        }
    }
}
