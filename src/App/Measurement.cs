namespace App
{
    class Measurement
    {
        public double Scale;
        public double Offset;
        public double Spacing;
        public bool IsEnabled;
        public string Label;
        /// <summary>
        /// The description argument is accepted but not stored.
        /// </summary>
        public Measurement(double scale, double offset, double spacing, bool isEnabled, string label, string description)
        {
            Scale = scale;
            Offset = offset;
            Spacing = spacing;
            IsEnabled = isEnabled;
            Label = label;
        }
    }
}
