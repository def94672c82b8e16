using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Licensing;
using Newtonsoft.Json;

namespace App
{
    /// <summary>
    /// The licence state: Zoom25 is not registered (trial), the others are the editions.
    /// </summary>
    public enum ZoomLevel
    {
        Zoom20 = 20,       // Home
        Zoom25 = 25,       // not registered
        Zoom28 = 28,       // Advanced
        Zoom30 = 30,       // Professional
        Zoom32 = 32,       // Professional-Plus
        // Exports are watermarked in this state, and the register dialog tells trial users that
        // their exports are, so it is the unregistered state.
        Expired = Zoom25,
    }

    /// <summary>
    /// Licence queries and activation. The licence server decodes and checks the codes; the edition
    /// is always the one the server decodes from the saved code, so nothing stored on this computer
    /// registers the program by itself.
    /// </summary>
    public static class License
    {
        private const int TrialDays = 90;
        // Keys of the details and of the status map that the register dialog reads.
        private const string CodeKey = "006ab4e7c45642fcb4fdd88fcbe91235";
        private const string EditionKey = "d9aec41499cc499aabd72e3b9afbbb61";
        private const string StatusStoreKey = "41d7151d472340c5b0cf9463f1731816";
        // The first-run time (epoch seconds) and the saved activation code.
        private const string SettingsStoreKey = "license";
        private const string FirstRunKey = "first_run";
        private const string ActivationCodeKey = "activation_code";

        public static ZoomLevel GetState()
        {
            string code = GetActivationCode();
            Dictionary<string, object> details = code == null ? null : DecodeActivationCode(code);
            if (details == null)
            {
                return ZoomLevel.Zoom25;
            }
            return (ZoomLevel)details[EditionKey];
        }

        /// <summary>
        /// The trial runs 90 days from the first run, whose time the first call, at the program's
        /// start, records.
        /// </summary>
        public static bool IsTrialExpired()
        {
            Dictionary<string, string> settings = KeyValueStore.Load(SettingsStoreKey) ?? new Dictionary<string, string>();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (!settings.ContainsKey(FirstRunKey))
            {
                settings[FirstRunKey] = now.ToString(CultureInfo.InvariantCulture);
                KeyValueStore.Save(SettingsStoreKey, settings);
            }
            long firstRun = long.Parse(settings[FirstRunKey], CultureInfo.InvariantCulture);
            return TimeSpan.FromSeconds(now - firstRun) > TimeSpan.FromDays(TrialDays);
        }

        /// <summary>
        /// Despite its name, true when the trial is over: exports then also get the "Trial Expired"
        /// text.
        /// </summary>
        public static bool IsValid()
        {
            return IsTrialExpired();
        }

        /// <summary>
        /// The saved activation code, or null when none is saved.
        /// </summary>
        public static string GetActivationCode()
        {
            Dictionary<string, string> settings = KeyValueStore.Load(SettingsStoreKey);
            string code = null;
            if (settings != null)
            {
                settings.TryGetValue(ActivationCodeKey, out code);
            }
            return code;
        }

        /// <summary>
        /// Null when the server refuses the code; otherwise the code to check and save, and its
        /// edition as a ZoomLevel.
        /// </summary>
        public static Dictionary<string, object> DecodeActivationCode(string code)
        {
            int edition = LicenseServer.Decode(code);
            if (edition == 0)
            {
                return null;
            }
            Dictionary<string, object> details = new Dictionary<string, object>();
            details[CodeKey] = code;
            details[EditionKey] = (ZoomLevel)edition;
            return details;
        }

        /// <summary>
        /// The server's status for the code, which is also kept in the status map under the code.
        /// </summary>
        public static string CheckActivation(string activationCode)
        {
            string status = LicenseServer.Check(activationCode);
            Dictionary<string, string> statuses = KeyValueStore.Load(StatusStoreKey) ?? new Dictionary<string, string>();
            statuses[activationCode] = status;
            KeyValueStore.Save(StatusStoreKey, statuses);
            return status;
        }

        public static void SaveActivation(string activationCode)
        {
            Dictionary<string, string> settings = KeyValueStore.Load(SettingsStoreKey) ?? new Dictionary<string, string>();
            settings[ActivationCodeKey] = activationCode;
            KeyValueStore.Save(SettingsStoreKey, settings);
        }
    }

    /// <summary>
    /// String maps saved as JSON, one file per store key, in the folder where the program keeps its
    /// settings.
    /// </summary>
    public static class KeyValueStore
    {
        // Tests point this at a folder of their own.
        internal static string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), typeof(KeyValueStore).Assembly.GetName().Name);

        /// <summary>
        /// The map saved under the key, or null when none is saved.
        /// </summary>
        public static Dictionary<string, string> Load(string key)
        {
            string path = Path.Combine(Folder, key + ".json");
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public static void Save(string key, Dictionary<string, string> map)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, key + ".json"), JsonConvert.SerializeObject(map));
        }
    }
}
