/*
 * Turns a rectangle into an adjusted rectangle or into a WPF Geometry, with the result chosen by
 * Kind. ApplyTransform and CreateGeometry each cast Kind to int and test it against their own
 * series of Constants keys. The first match wins, and a kind that matches nothing falls through to
 * a default. Both methods share the six static Shift helpers and an inset equal to GetBorderWidth
 * times Logger.MinDimension of the rectangle.
 */
namespace Layout
{
    using System.Windows;
    using System.Windows.Media;

    internal partial class CalloutShape
    {
        /// <summary>
        /// Returns the input unchanged for the first tested kind and for any unmatched kind. The
        /// other branches either pass the rectangle to Logger.Inflate with an inset or replace it
        /// with one Shift helper's result.
        /// </summary>
        public Rectangle2 ApplyTransform(Rectangle2 rect, double dx, double dy)
        {
            // Constants.Get is called again for each comparison. The tests run top to bottom, so
            // if two keys held the same value, only the earlier branch could ever run.
            if ((int)this.Kind == Constants.Get(13744))
            {
                return rect;
            }
            if ((int)this.Kind == Constants.Get(13748))
            {
                // Computes the same inset as the next branch, with the product evaluated twice, so
                // these two kinds yield the same rectangle.
                return Logger.Inflate(rect, GetBorderWidth() * Logger.MinDimension(rect), GetBorderWidth() * Logger.MinDimension(rect));
            }
            if ((int)this.Kind == Constants.Get(13752))
            {
                var inset = GetBorderWidth() * Logger.MinDimension(rect);
                return Logger.Inflate(rect, inset, inset);
            }
            if ((int)this.Kind == Constants.Get(13756))
            {
                return ShiftNorth(rect);
            }
            if ((int)this.Kind == Constants.Get(13760))
            {
                return ShiftSouth(rect);
            }
            if ((int)this.Kind == Constants.Get(13764))
            {
                return ShiftEast(rect);
            }
            if ((int)this.Kind == Constants.Get(13768))
            {
                return ShiftWest(rect);
            }
            if ((int)this.Kind == Constants.Get(13772))
            {
                return ShiftNorthEast(rect);
            }
            if ((int)this.Kind == Constants.Get(13776))
            {
                return ShiftSouthEast(rect);
            }
            return rect;
        }

        public Geometry CreateGeometry(Rectangle2 rect, double dx, double dy)
        {
            // This is computed before any Kind test. The inset branches and the default build from
            // it, but the shifted branches ignore it and call ComputeBounds again on the shifted
            // raw rect, so the shift is applied before the bounds are derived.
            var bounds = ComputeBounds(rect);
            if ((int)this.Kind == Constants.Get(13780))
            {
                return AnchorPoint.Build(bounds);
            }
            if ((int)this.Kind == Constants.Get(13784))
            {
                // The inset comes from the bounds, not from the raw rect. For example, a border
                // width w and a MinDimension m give the same amount, w*m, on both axes.
                var inset = GetBorderWidth() * Logger.MinDimension(bounds);
                return AnchorPoint.Build(Logger.Inflate(bounds, inset, inset));
            }
            if ((int)this.Kind == Constants.Get(13788))
            {
                var inset = GetBorderWidth() * Logger.MinDimension(bounds);
                var inflated = Logger.Inflate(bounds, inset, inset);
                return InstanceHolder016.Build(inflated);
            }
            if ((int)this.Kind == Constants.Get(13792))
            {
                // Like the inset branch just above, and unlike the two before it, this and the
                // later shifted branches build with InstanceHolder016 rather than AnchorPoint.
                return InstanceHolder016.Build(ComputeBounds(ShiftNorth(rect)));
            }
            if ((int)this.Kind == Constants.Get(13796))
            {
                return InstanceHolder016.Build(ComputeBounds(ShiftSouth(rect)));
            }
            if ((int)this.Kind == Constants.Get(13800))
            {
                return InstanceHolder016.Build(ComputeBounds(ShiftEast(rect)));
            }
            if ((int)this.Kind == Constants.Get(13804))
            {
                return InstanceHolder016.Build(ComputeBounds(ShiftWest(rect)));
            }
            if ((int)this.Kind == Constants.Get(13808))
            {
                return InstanceHolder016.Build(ComputeBounds(ShiftNorthEast(rect)));
            }
            if ((int)this.Kind == Constants.Get(13812))
            {
                return InstanceHolder016.Build(ComputeBounds(ShiftSouthEast(rect)));
            }
            // This is the default for any unmatched kind: the unshifted bounds, built with
            // InstanceHolder016.
            return InstanceHolder016.Build(bounds);
        }

        /// <summary>
        /// Each Shift helper is static and reads only its argument. X and Y move by constant
        /// fractions of Width and Height, and the new size is a constant fraction of the old size.
        /// For rect (10, 20, 100, 50) and fractions fx, fy, fw, fh, the result is (10+100fx,
        /// 20+50fy, 100fw, 50fh). A zero-width input keeps X and yields zero width.
        /// </summary>
        public static Rectangle2 ShiftNorth(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13816) * rect.Width, rect.Y + Constants.GetDouble(13824) * rect.Height, Constants.GetDouble(13832) * rect.Width, Constants.GetDouble(13840) * rect.Height);
        }
        public static Rectangle2 ShiftSouth(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13848) * rect.Width, rect.Y + Constants.GetDouble(13856) * rect.Height, Constants.GetDouble(13864) * rect.Width, Constants.GetDouble(13872) * rect.Height);
        }
        public static Rectangle2 ShiftEast(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13880) * rect.Width, rect.Y + Constants.GetDouble(13888) * rect.Height, Constants.GetDouble(13896) * rect.Width, Constants.GetDouble(13904) * rect.Height);
        }
        public static Rectangle2 ShiftWest(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13912) * rect.Width, rect.Y + Constants.GetDouble(13920) * rect.Height, Constants.GetDouble(13928) * rect.Width, Constants.GetDouble(13936) * rect.Height);
        }
        /// <summary>
        /// The diagonal helpers use their own four Constants keys rather than combining the North
        /// and East ones.
        /// </summary>
        public static Rectangle2 ShiftNorthEast(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13944) * rect.Width, rect.Y + Constants.GetDouble(13952) * rect.Height, Constants.GetDouble(13960) * rect.Width, Constants.GetDouble(13968) * rect.Height);
        }
        public static Rectangle2 ShiftSouthEast(Rectangle2 rect)
        {
            return new Rectangle2(rect.X + Constants.GetDouble(13976) * rect.Width, rect.Y + Constants.GetDouble(13984) * rect.Height, Constants.GetDouble(13992) * rect.Width, Constants.GetDouble(14000) * rect.Height);
        }
    }
}
