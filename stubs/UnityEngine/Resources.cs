// Stand-in for UnityEngine.Resources: prefabs that example/ registered under their path, and text files shipped under src/Resources/.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".csv", ".bytes" };

        /// <summary>
        /// Finds only assets registered with EngineHost, then text files in the program's Resources
        /// folder; a miss gives null, as in Unity.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (EngineHost.s_resources.TryGetValue(path, out var asset))
            {
                return asset as T;
            }
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in s_textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
                    }
                }
            }
            return null;
        }
    }
}
