// Stands in for the Unity engine (UnityEngine): cameras, renderers, materials, textures, text meshes,
// particle systems, line renderers and colliders. They keep their state; nothing is ever drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Perspective camera with a 60 degree vertical field of view, looking along +z from its position
    // (its rotation is ignored).
    public class Camera : Behaviour
    {
        static readonly double tanHalfFov = Math.Tan(30 * Math.PI / 180);

        // Pixels per world unit at the given depth in front of the camera.
        static double PixelsPerUnit(double depth) { return Screen.height * 0.5 / (depth * tanHalfFov); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            double k = PixelsPerUnit(p.z);
            return new Vector3((float)(c.x + (p.x - Screen.width * 0.5) / k), (float)(c.y + (p.y - Screen.height * 0.5) / k), c.z + p.z);
        }

        // The z of the result is the depth along +z.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            double depth = (double)p.z - c.z, k = PixelsPerUnit(depth);
            return new Vector3((float)(Screen.width * 0.5 + (p.x - c.x) * k), (float)(Screen.height * 0.5 + (p.y - c.y) * k), (float)depth);
        }
    }

    public struct Bounds
    {
        internal Bounds(Vector3 center, Vector3 extents)
        {
            this.center = center;
            this.extents = extents;
        }

        internal Vector3 center { get; }
        public Vector3 extents { get; }
        public Vector3 size { get { return extents * 2; } }
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        // A Quad's mesh is flat in z; other meshes are a unit cube.
        internal bool flat;

        public bool enabled { get; set; } = true;

        // Each renderer keeps its own material: reading creates a default one, assigning stores a copy.
        public Material material
        {
            get
            {
                if ((object)ownMaterial == null) ownMaterial = new Material("Default-Material");
                return ownMaterial;
            }
            set { ownMaterial = (object)value == null ? null : new Material(value); }
        }

        // World-space box around a unit mesh centred on the object, scaled by its lossy scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), flat ? 0 : Math.Abs(s.z)) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                Vector3 extents = new Vector3(
                    Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
                    Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
                    Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
                return new Bounds(transform.position, extents);
            }
        }

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            Renderer r = (Renderer)src;
            enabled = r.enabled;
            flat = r.flat;
            material = r.ownMaterial;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            positions = (Vector3[])((LineRenderer)src).positions.Clone();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal override void CopyFrom(Component src, Func<object, object> remap) { enabled = ((Collider)src).enabled; }
    }

    public class MeshCollider : Collider { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material(string name)
        {
            this.name = name;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0; }
        // Unity keeps integer properties as floats.
        public void SetInt(string property, int value) { floats[property] = value; }
        public int GetInt(string property) { return (int)GetFloat(property); }
        public void SetColor(string property, Color value) { colors[property] = value; }
        internal Color GetColor(string property) { return colors.TryGetValue(property, out Color v) ? v : new Color(0, 0, 0, 0); }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture v) ? v : null; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; }

        internal Color[] Pixels
        {
            get { return pixels ?? (pixels = new Color[width * height]); }
        }

        // Coordinates outside the texture are clamped to its edge.
        int Index(int x, int y)
        {
            return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
        }

        public void SetPixel(int x, int y, Color color) { Pixels[Index(x, y)] = color; }

        // Uploads to the GPU in Unity; the pixels are already in place here.
        public void Apply() { }
    }

    public class Texture2DArray : Texture
    {
        internal readonly Color[][] slices;

        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            slices = new Color[depth][];
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Graphics
    {
        // Copies a Texture2D's pixels into one slice of a Texture2DArray (mip levels are not kept).
        public static void CopyTexture(Texture src, int srcElement, int srcMip, Texture dst, int dstElement, int dstMip)
        {
            if (src.width != dst.width || src.height != dst.height)
                throw new ArgumentException("CopyTexture needs textures of the same size.");
            if (src is Texture2D from && dst is Texture2DArray to)
                to.slices[dstElement] = (Color[])from.Pixels.Clone();
        }

        // Runs the material over source into dest on a GPU; nothing is drawn here.
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleLeft = 3,
        MiddleCenter = 4,
        LowerLeft = 6
    }

    public class Font : Object { }

    public class TextMesh : Component
    {
        string content = "";

        // A non-empty text is printed, so that a player can follow the game in a terminal.
        public string text
        {
            get { return content; }
            set
            {
                content = value;
                if (!string.IsNullOrEmpty(value)) Console.WriteLine("text: " + value);
            }
        }

        public Font font { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            TextMesh t = (TextMesh)src;
            content = t.content;
            font = t.font;
            alignment = t.alignment;
            anchor = t.anchor;
            color = t.color;
        }
    }

    public class ParticleSystem : Component
    {
        MinMaxCurve sizeCurve = new MinMaxCurve { curveMultiplier = 1 };

        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }

        internal override void CopyFrom(Component src, Func<object, object> remap) { sizeCurve = ((ParticleSystem)src).sizeCurve; }

        // A handle on its system: setting size writes through to it, as Unity's module structs do.
        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve size
            {
                get { return system.sizeCurve; }
                set { system.sizeCurve = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float curveMultiplier { get; set; }
        }
    }
}
