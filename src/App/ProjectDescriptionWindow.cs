using Microsoft.Win32;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Imaging;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Image = System.Windows.Controls.Image;
using DataFormats = System.Windows.DataFormats;
using Point = System.Drawing.Point;

namespace App
{
    public partial class ProjectDescriptionWindow : Window
    {
        public ProjectDescriptionWindow(string description)
        {
            this.InitializeComponent();
            // A null description is shown as an empty box, so the text read back is never null.
            if (description != null)
            {
                this.DescriptionTextBox.Text = description;
            }
            else
            {
                this.DescriptionTextBox.Text = "";
            }
            // Focus goes to the box so typing can start straight away.
            this.DescriptionTextBox.Focus();
        }

        private void SetProjectDescription_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.Owner).SetProjectDescription(this.DescriptionTextBox.Text);
            this.DialogResult = new bool?(true);
            this.Close();
        }
    }
}
