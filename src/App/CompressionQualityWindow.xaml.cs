/*
 * Dialog where a slider sets CompressionQuality, starting at 0.95. Button_Click closes it with
 * DialogResult true and Cancel_Click with false, so the caller can tell whether the value was
 * confirmed.
 */
using System.Windows;

namespace App
{
    public partial class CompressionQualityWindow : Window
    {
        public double CompressionQuality = 0.95;

        public CompressionQualityWindow()
        {
            this.InitializeComponent();
            CompressionQuality = 0.95;
            CompressionSlider.Value = CompressionQuality;
        }

        /// <summary>
        /// Copies the slider value into the field on every change, so the field holds the last
        /// slider position even when the dialog is cancelled.
        /// </summary>
        private void changeCompression(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CompressionQuality = CompressionSlider.Value;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
