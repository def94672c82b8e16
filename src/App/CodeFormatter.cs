using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace App
{
    /// <summary>
    /// Shared helpers: the byte rules of the project file (16-byte integers, hex, MD5), bitmaps,
    /// angles, the dictionaries that sizes, points, colours and shape parameters are saved as,
    /// number formatting and logging.
    /// </summary>
    internal static class CodeFormatter
    {
        private static Stopwatch timing;

        /// <summary>
        /// Sends the log to a file in the temp folder, beside the trace output.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                string logFile = Path.Combine(Path.GetTempPath(), typeof(CodeFormatter).Assembly.GetName().Name + ".log");
                Trace.Listeners.Add(new TextWriterTraceListener(logFile));
                Trace.AutoFlush = true;
            }
            catch (Exception)
            {
            }
        }

        public static void Log(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("s") + " " + message);
        }

        /// <summary>
        /// The first call starts the timer, the next one logs the time since then.
        /// </summary>
        public static void ToggleTiming()
        {
            if (timing == null)
            {
                timing = Stopwatch.StartNew();
                return;
            }
            Log("Elapsed: " + timing.ElapsedMilliseconds + " ms");
            timing = null;
        }

        public static string GetSoftwareVersion()
        {
            return typeof(CodeFormatter).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Integers take 16 bytes in the project file: the value in the first four bytes, least
        /// significant first, and the sign extended through the rest.
        /// </summary>
        public static byte[] IntToBytes(int value)
        {
            byte[] bytes = new byte[16];
            byte fill = value < 0 ? (byte)0xFF : (byte)0;
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = i < 4 ? (byte)(value >> (8 * i)) : fill;
            }
            return bytes;
        }

        public static int BytesToInt(byte[] bytes)
        {
            return BitConverter.ToInt32(new byte[] { bytes[0], bytes[1], bytes[2], bytes[3] }, 0);
        }

        public static byte[] HexToBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            }
            return bytes;
        }

        /// <summary>
        /// Upper-case hex, the form picture ids are stored and compared in.
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            return Convert.ToHexString(bytes);
        }

        public static byte[] ComputeMd5(byte[] data)
        {
            return MD5.HashData(data);
        }

        public static byte[] SubArray(byte[] data, int offset, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, offset, result, 0, length);
            return result;
        }

        public static bool BytesEqual(byte[] a, byte[] b)
        {
            return BytesEqual(a, 0, a.Length, b, 0, b.Length);
        }

        public static bool BytesEqual(byte[] a, int aOffset, int aLength, byte[] b, int bOffset, int bLength)
        {
            if (aLength != bLength || aOffset + aLength > a.Length || bOffset + bLength > b.Length)
            {
                return false;
            }
            return a.AsSpan(aOffset, aLength).SequenceEqual(b.AsSpan(bOffset, bLength));
        }

        /// <summary>
        /// Loads a picture file into memory. A full-size load keeps every pixel; otherwise the
        /// longer side is decoded at most maxPixelSize pixels long (-1 for no limit). Returns null
        /// when the file cannot be read as a picture.
        /// </summary>
        public static BitmapImage LoadBitmap(string path, bool fullSize, int maxPixelSize)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(Path.GetFullPath(path));
                if (!fullSize && maxPixelSize > 0)
                {
                    BitmapFrame frame = BitmapFrame.Create(new Uri(Path.GetFullPath(path)), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    if (frame.PixelWidth >= frame.PixelHeight && frame.PixelWidth > maxPixelSize)
                    {
                        image.DecodePixelWidth = maxPixelSize;
                    }
                    else if (frame.PixelHeight > frame.PixelWidth && frame.PixelHeight > maxPixelSize)
                    {
                        image.DecodePixelHeight = maxPixelSize;
                    }
                }
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The pixels as 4 bytes each, rows packed without padding.
        /// </summary>
        public static byte[] GetPixelBytes(RenderTargetBitmap bitmap)
        {
            int stride = bitmap.PixelWidth * 4;
            byte[] pixels = new byte[stride * bitmap.PixelHeight];
            bitmap.CopyPixels(pixels, stride, 0);
            return pixels;
        }

        public static string FormatNumber(double value)
        {
            return Math.Round(value, 3).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Removes white space and dashes and makes the letters upper case.
        /// </summary>
        public static string Normalize(string activationCode)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in activationCode ?? "")
            {
                if (!char.IsWhiteSpace(c) && c != '-')
                {
                    builder.Append(char.ToUpperInvariant(c));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Rotation steps are whole degrees; a full turn is the same as none.
        /// </summary>
        public static int NormalizeRotation(int step)
        {
            return ((step % 360) + 360) % 360;
        }

        public static double StepToAngle(int step)
        {
            return NormalizeRotation(step);
        }

        public static double ToRadians(int degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static int ToDegrees(double radians)
        {
            return NormalizeRotation((int)Math.Round(radians * 180.0 / Math.PI));
        }

        /// <summary>
        /// The direction from center to point in radians, counter-clockwise from the x axis.
        /// </summary>
        public static double AngleBetween(Vector2D center, Vector2D point)
        {
            return Math.Atan2(point.Y - center.Y, point.X - center.X);
        }

        /// <summary>
        /// The shorter side, which border widths are fractions of.
        /// </summary>
        public static double GetReferenceSize(Bounds bounds)
        {
            return Math.Min(bounds.Width, bounds.Height);
        }

        public static double GetReferenceSize(Rect rect)
        {
            return Math.Min(rect.Width, rect.Height);
        }

        public static Bounds Inset(Bounds bounds, double dx, double dy)
        {
            return new Bounds(bounds.X + dx, bounds.Y + dy, bounds.Width - 2 * dx, bounds.Height - 2 * dy);
        }

        public static Rect Inset(Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, Math.Max(0, rect.Width - 2 * dx), Math.Max(0, rect.Height - 2 * dy));
        }

        /// <summary>
        /// The weight value is the OpenType weight in hundreds: 4 normal, 7 bold.
        /// </summary>
        public static FontWeight ToFontWeight(int value)
        {
            return FontWeight.FromOpenTypeWeight(Math.Min(9, Math.Max(1, value)) * 100);
        }

        public static Dictionary<object, object> SizeToDictionary(Size2D size)
        {
            return new Dictionary<object, object> { { "w", size.Width }, { "h", size.Height } };
        }

        public static Size2D SizeFromDictionary(Dictionary<object, object> dictionary)
        {
            return new Size2D(Convert.ToDouble(dictionary["w"]), Convert.ToDouble(dictionary["h"]));
        }

        public static Dictionary<object, object> VectorToDictionary(Vector2D vector)
        {
            return new Dictionary<object, object> { { "x", vector.X }, { "y", vector.Y } };
        }

        public static Vector2D VectorFromDictionary(Dictionary<object, object> dictionary)
        {
            return new Vector2D(Convert.ToDouble(dictionary["x"]), Convert.ToDouble(dictionary["y"]));
        }

        public static Dictionary<object, object> ColorToDictionary(NormalizedColor color)
        {
            return new Dictionary<object, object> { { "r", color.Red }, { "g", color.Green }, { "b", color.Blue }, { "a", color.Alpha } };
        }

        public static NormalizedColor ColorFromDictionary(Dictionary<object, object> dictionary)
        {
            return new NormalizedColor(Convert.ToDouble(dictionary["r"]), Convert.ToDouble(dictionary["g"]), Convert.ToDouble(dictionary["b"]), Convert.ToDouble(dictionary["a"]));
        }

        public static Dictionary<object, object> MeasurementToDictionary(Measurement measurement)
        {
            return new Dictionary<object, object> { { "min", measurement.Minimum }, { "max", measurement.Maximum }, { "val", measurement.Value }, { "en", measurement.IsInteger }, { "lbl", measurement.Label } };
        }

        public static Measurement MeasurementFromDictionary(Dictionary<object, object> dictionary)
        {
            return new Measurement(Convert.ToDouble(dictionary["min"]), Convert.ToDouble(dictionary["max"]), Convert.ToDouble(dictionary["val"]), Convert.ToBoolean(dictionary["en"]), (string)dictionary["lbl"], null);
        }
    }
}
