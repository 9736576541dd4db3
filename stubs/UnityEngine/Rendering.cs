// Stand-in for the Unity engine's camera, renderers and devices, kept plain: an orthographic Camera
// whose projection follows its transform; sprites, textures (sizes read from PNG headers), renderers,
// materials, particles, text meshes and animators that keep their state without drawing; audio
// sources that keep what they play without sound; canvases; Gizmos that draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// The camera maps points from its position and orthographicSize alone and takes its aspect
    /// from the fixed Screen size. Unlike Unity, it ignores rotation and has no perspective mode.
    /// The z it returns is a plain difference of positions, not a distance along the view.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Does nothing here, while Unity copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Width and height from the IHDR chunk; the pixels are not needed.</summary>
        internal static Texture2D FromPng(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return null;
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }

        private static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        /// <summary>A valid all-black one-bit greyscale PNG.</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            PutBigEndian(ihdr, 0, width);
            PutBigEndian(ihdr, 4, height);
            ihdr[8] = 1;
            Chunk(png, "IHDR", ihdr);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                z.Write(new byte[height * (1 + (width + 7) / 8)], 0, height * (1 + (width + 7) / 8));
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PutBigEndian(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            PutBigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        private static readonly Dictionary<string, Sprite> s_Named = new Dictionary<string, Sprite>();

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture == null ? string.Empty : texture.name;
            return s;
        }

        /// <summary>The blank placeholder sprite a description names.</summary>
        internal static Sprite Named(string name)
        {
            Sprite s;
            if (!s_Named.TryGetValue(name, out s))
            {
                Texture2D tex = new Texture2D(100, 100);
                tex.name = name;
                s = Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
                s_Named[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;

        public Material material
        {
            // A renderer with no material gets a new empty Material on first read, not an instance
            // copied from a shared material as in Unity.
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>Keeps its controller and parameters; nothing animates.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            foreach (KeyValuePair<string, int> p in ((Animator)source).m_Ints)
                m_Ints[p.Key] = p.Value;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here; Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    /// <summary>No sound: it keeps its clip, loop flag and whether it plays.</summary>
    public class AudioSource : Behaviour
    {
        private bool m_Playing;

        public AudioClip clip;
        public bool loop;

        /// <summary>A blank clip is over at once unless it loops.</summary>
        public bool isPlaying { get { return m_Playing && loop && clip != null; } }

        public void Play() { m_Playing = true; }

        public void Stop() { m_Playing = false; }

    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class SortingLayer
    {
        /// <summary>
        /// Every name gives 0 here, while Unity gives the layer's place in the sorting order.
        /// </summary>
        public static int GetLayerValueFromName(string name) { return 0; }
    }
}
