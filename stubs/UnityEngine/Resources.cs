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
            var dir = Path.GetDirectoryName(file);
            var matches = Directory.Exists(dir) ? System.Array.FindAll(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file)) : new string[0];
            if (matches.Length == 0) return null;
            return new TextAsset(File.ReadAllText(matches[0])) { name = Path.GetFileNameWithoutExtension(matches[0]) };
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
