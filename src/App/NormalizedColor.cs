/*
 * Holds a color as four double channels that the constructor clamps, and converts it to a WPF
 * media color by scaling each channel by 255.
 */
namespace App
{
    public class NormalizedColor
    {
        public double Red;
        public double Green;
        public double Blue;
        public double Alpha;
        public NormalizedColor(double red, double green, double blue, double alpha)
        {

            // Each channel is clamped on its own to the range 0 to 255, so -3 becomes 0 and 300
            // becomes 255.
            if (red > 255) { red = 255; }
            if (red < 0) { red = 0; }

            if (green > 255) { green = 255; }
            if (green < 0) { green = 0; }

            if (blue > 255) { blue = 255; }
            if (blue < 0) { blue = 0; }

            if (alpha > 255) { alpha = 255; }
            if (alpha < 0) { alpha = 0; }

            this.Red = red;
            this.Green = green;
            this.Blue = blue;
            this.Alpha = alpha;
            


        }
        public System.Windows.Media.Color MediaColor
        {
            get
            {


                // Multiplying by 255 and casting to byte drops the fraction, so a channel of 0.5
                // gives 127.
                return System.Windows.Media.Color.FromArgb((byte)(255 * this.Alpha), (byte)(255 * this.Red), (byte)(255 * this.Green), (byte)(255 * this.Blue));
            }
        }
    }
}
