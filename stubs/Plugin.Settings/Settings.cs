// Stand-in for Xam.Plugins.Settings (the phone's app preferences). Values persist in
// settings.json in the data folder (FOODSAFETY_DATA, else ./data), read and written on each call.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        private static string DataFolder =>
            System.Environment.GetEnvironmentVariable("FOODSAFETY_DATA") is string folder && folder.Length > 0 ? folder : "data";

        private static string FilePath => Path.Combine(DataFolder, "settings.json");

        /// <summary>
        /// Only string values are handled, and the whole JSON file is read again on every call. The
        /// real plugin also has overloads for other value types and uses the platform's preferences
        /// store.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (this)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (this)
            {
                var values = Load();
                if (values.TryGetValue(key, out var old) && old == value)
                    return false;
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        private static Dictionary<string, string> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
    }
}

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}
