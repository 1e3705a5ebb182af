// Stands in for the Unity engine (UnityEngine): Resources, ResourceRequest and TextAsset. Assets are
// the prefabs registered with Engine.RegisterPrefab and the files under Engine.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Looks up a path first among the prefabs registered with Engine, then in a cache, then in the
    /// files under Engine.ResourcesPath, trying each known extension in turn.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] extensions = { ".txt", ".wav", ".png", ".mat", ".ttf" };

        // A registered prefab, else the file whose path without extension is path; null when neither.
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (cache.TryGetValue(path, out Object asset)) return asset;
            asset = LoadFile(path);
            if ((object)asset != null) cache[path] = asset;
            return asset;
        }

        // Loads at once; the request is done from the start.
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

        internal static void ClearCache() { cache.Clear(); }

        static Object LoadFile(string path)
        {
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir);
            foreach (string ext in extensions)
                foreach (string file in files)
                    if (string.Equals(Path.GetFileName(file), name + ext, StringComparison.OrdinalIgnoreCase))
                        return Read(file, Path.GetFileNameWithoutExtension(file), ext);
            return null;
        }

        static Object Read(string file, string name, string ext)
        {
            switch (ext)
            {
                case ".txt": return new TextAsset(File.ReadAllText(file)) { name = name };
                case ".wav": return AudioClip.FromWav(name, File.ReadAllBytes(file));
                case ".png": return ReadPng(file, name);
                // The file's contents are not read, so the material has only its name and the
                // default white _Color, whereas Unity loads the saved properties.
                case ".mat": return new Material(name);
                default: return new Font { name = name };
            }
        }

        // Width and height come from the IHDR chunk; the pixels are not decoded.
        static Texture2D ReadPng(string file, string name)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 26 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G' || Encoding.ASCII.GetString(b, 12, 4) != "IHDR")
                throw new InvalidDataException(file + ": not a PNG file");
            int width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
            int height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            bool alpha = b[25] == 4 || b[25] == 6;
            return new Texture2D(width, height, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false) { name = name };
        }
    }

    public class ResourceRequest
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }

        public Object asset { get; }
        public bool isDone { get { return true; } }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
