// Stand-in for the outside ColorPickerControl library, which the package registry does not serve:
// a dialog with red, green, blue and alpha sliders and a preview. It starts at StartingColor;
// OK sets DialogResult true and leaves the choice in SelectedColor, Cancel sets it false.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ColorPickerControl
{
    public class ColorPickerDialog : Window
    {
        private readonly Slider[] channels = new Slider[4];
        private readonly Rectangle preview = new Rectangle { Height = 40, Margin = new Thickness(0, 8, 0, 8), Stroke = Brushes.Gray };
        private Color startingColor = Colors.Black;

        public Color SelectedColor { get; private set; }

        public Color StartingColor
        {
            get { return startingColor; }
            set
            {
                startingColor = value;
                SelectedColor = value;
                channels[0].Value = value.R;
                channels[1].Value = value.G;
                channels[2].Value = value.B;
                channels[3].Value = value.A;
            }
        }

        public ColorPickerDialog()
        {
            Title = "Select Color";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            string[] names = { "Red", "Green", "Blue", "Alpha" };
            for (int i = 0; i < channels.Length; i++)
            {
                TextBlock label = new TextBlock { Text = names[i] };
                Slider slider = new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1, AutoToolTipPlacement = System.Windows.Controls.Primitives.AutoToolTipPlacement.TopLeft };
                slider.ValueChanged += (s, e) => UpdateSelection();
                channels[i] = slider;
                panel.Children.Add(label);
                panel.Children.Add(slider);
            }
            panel.Children.Add(preview);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = "OK", Width = 75, IsDefault = true, Margin = new Thickness(0, 0, 8, 0) };
            ok.Click += (s, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", Width = 75, IsCancel = true };
            cancel.Click += (s, e) => DialogResult = false;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            Content = panel;
            StartingColor = Colors.Black;
        }

        private void UpdateSelection()
        {
            if (channels[3] == null)
            {
                return;
            }
            SelectedColor = Color.FromArgb((byte)channels[3].Value, (byte)channels[0].Value, (byte)channels[1].Value, (byte)channels[2].Value);
            preview.Fill = new SolidColorBrush(SelectedColor);
        }
    }
}
