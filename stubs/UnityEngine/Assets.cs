// Stand-in of the Unity engine: plain assets (Sprite, Material, TextAsset, AudioClip).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // pivot is given in normalized coordinates, as in Unity, and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Material source)
        {
            if (source == null) return;
            foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
            name = source.name;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        private TextAsset(byte[] bytes) { data = bytes; }

        // Used by the stand-in's own loaders: a text asset read from a file, named after it.
        internal static TextAsset FromFile(string path) => new TextAsset(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) };

        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => (byte[])data.Clone();
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name and the length are kept here, and the channels and stream arguments
            // are ignored; Unity's clip also records its channel count and whether it streams.
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
