// Stand-in for Plugin.Settings (Xam.Plugins.Settings): values kept as JSON in settings.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xamarin.Forms.Stubs;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        Dictionary<string, string> values;
        string loadedFrom;
        static string File_ => Path.Combine(DataFolder.Ensure(), "settings.json");

        // read again when the data folder changes (a new start with another folder)
        Dictionary<string, string> Values => loadedFrom == File_ ? values
            : values = (loadedFrom = File_) != null && File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (this)
                return Values.TryGetValue(key, out var s) ? JsonSerializer.Deserialize<T>(s) : defaultValue;
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (this)
            {
                Values[key] = JsonSerializer.Serialize(value);
                File.WriteAllText(File_, JsonSerializer.Serialize(Values));
            }
            return true;
        }
    }
}
