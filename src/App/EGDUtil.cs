using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace App
{
    /// <summary>
    /// Previews of the added pictures, keyed by picture id, with the project's picture counter at
    /// the time each preview was made.
    /// </summary>
    internal static class EGDUtil
    {
        public static Dictionary<string, BitmapImage> bitmapImageCache = new Dictionary<string, BitmapImage>();
        public static Dictionary<string, int> bitmapImageCacheVersions = new Dictionary<string, int>();

        /// <summary>
        /// The picture decoded with its longer side at most size pixels; null when it can't be read.
        /// </summary>
        public static BitmapImage CreateBitmapImageFromFilePath(string path, int size)
        {
            return CodeFormatter.LoadBitmap(path, false, size);
        }
    }
}
