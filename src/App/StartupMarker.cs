using System;
using System.Collections.Generic;
using System.Globalization;

namespace App
{
    /// <summary>
    /// The time of the last update check, kept with the program's settings.
    /// </summary>
    public static class StartupMarker
    {
        private const string StoreKey = "update_check";
        private const string TimeKey = "last_check";

        /// <summary>
        /// The time since the last check; TimeSpan.MaxValue when there was none.
        /// </summary>
        public static TimeSpan GetMarkerAge()
        {
            Dictionary<string, string> marker = KeyValueStore.Load(StoreKey);
            if (marker == null || !marker.ContainsKey(TimeKey))
            {
                return TimeSpan.MaxValue;
            }
            long seconds = long.Parse(marker[TimeKey], CultureInfo.InvariantCulture);
            return TimeSpan.FromSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds);
        }

        public static void CreateMarker()
        {
            Dictionary<string, string> marker = new Dictionary<string, string>();
            marker[TimeKey] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            KeyValueStore.Save(StoreKey, marker);
        }
    }
}
