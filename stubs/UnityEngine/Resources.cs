// Stand-in for UnityEngine's Resources, TextAsset and JsonUtility: text files from the Resources folder beside
// the program (extensions dropped, as in Unity), and JSON through System.Text.Json with fields included.
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            var file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            if (!File.Exists(file))
            {
                var dir = Path.GetDirectoryName(file);
                var matches = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*") : new string[0];
                if (matches.Length == 0) return null;
                file = matches[0];
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
