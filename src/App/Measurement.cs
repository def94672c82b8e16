/*
 * Holds a numeric setting with its allowed minimum and maximum, its current value, whether it is a
 * whole number, and a display label.
 */
namespace App
{
    class Measurement
    {
        public double Minimum;
        public double Maximum;
        public double Value;
        public bool IsInteger;
        public string Label;
        public Measurement(double minimum, double maximum, double value, bool isInteger, string label, string description)
        {
            Minimum = minimum;
            Maximum = maximum;
            Value = value;
            IsInteger = isInteger;
            Label = label;
        }
    }
}
