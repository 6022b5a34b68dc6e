// Stand-in for UnityEngine.PlayerPrefs: typed key/value settings kept in PlayerPrefs.txt under persistentDataPath,
// read on first use and written by Save (also by Application.Quit and StandIn.Shutdown).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Data
        {
            get
            {
                var path = FilePath;
                // Unity's store does not depend on persistentDataPath, but here a change of that
                // path reloads from the new file and drops values that were set but not saved.
                if (data != null && loadedFrom == path) return data;
                loadedFrom = path;
                try { data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null; }
                catch (JsonException) { data = null; }
                return data ??= new Dictionary<string, string>();
            }
        }

        static string Get(string key, string type) => Data.TryGetValue(key, out var v) && v.StartsWith(type) ? v.Substring(2) : null;

        public static int GetInt(string key, int defaultValue = 0) =>
            Get(key, "i:") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetInt(string key, int value) => Data[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Data[key] = "s:" + value;
        public static void DeleteAll() => Data.Clear();
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
    }
}
