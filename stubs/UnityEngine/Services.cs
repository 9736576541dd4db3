// Stand-in for the Unity engine's services: Time on the simulated clock, Debug printing to standard
// output, Application (data folder, OpenURL printed, CaptureScreenshot writing a blank PNG), a
// 640x1136 Screen, SystemInfo, Caching, PlayerPrefs kept in a file, Resources read from
// Assets/Resources, WWW making real requests, and the pointer through Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Clock values come from Engine's fields, and settings, the device id and screenshots are
    /// files under persistentDataPath. Requests and the pointer change only on frame boundaries the
    /// host drives. timeScale here only keeps the value it is given.
    /// </summary>
    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float time { get { return (float)Engine.s_Time; } }
        public static float deltaTime { get { return Engine.s_DeltaTime; } }
        public static float unscaledTime { get { return (float)Engine.s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.s_UnscaledDeltaTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }

        public static void LogError(object message) { Write("Error: " + message); }

        public static void LogException(Exception e) { Write("Exception: " + e); }

        private static void Write(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
            Console.Out.Flush();
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;

        /// <summary>The Assets folder beside the program.</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        /// <summary>The folder GAME_DATA_DIR names, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MazeGame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

        /// <summary>Writes a blank PNG of the screen's size into persistentDataPath at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Action write = null;
            write = () =>
            {
                Engine.LateTick -= write;
                File.WriteAllBytes(path, Texture2D.BlankPng(Screen.width, Screen.height));
            };
            Engine.LateTick += write;
        }

        public static void Quit() { Headless.Host.Quit(); }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class SystemInfo
    {
        /// <summary>Made once and kept in the data folder, so it is stable for one data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(path))
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }
    }

    public static class Caching
    {
        /// <summary>
        /// Returns true without clearing anything, where Unity deletes the cached files.
        /// </summary>
        public static bool CleanCache() { return true; }
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath, written as it changes.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_Values;
        private static string s_Path;

        private static Dictionary<string, JsonElement> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Values == null || s_Path != path)
            {
                s_Path = path;
                s_Values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                    : new Dictionary<string, JsonElement>();
            }
            return s_Values;
        }

        private static void Set(string key, object value)
        {
            Values()[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"),
                JsonSerializer.Serialize(Values(), new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement v;
            return Values().TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement v;
            return Values().TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
    }

    /// <summary>Assets under Assets/Resources: .json prefabs, .xml/.txt text, .png textures, .wav clips.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            Object asset = LoadAsset(path);
            if (asset is Texture2D && type == typeof(Sprite))
            {
                Texture2D tex = (Texture2D)asset;
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object LoadAsset(string path)
        {
            Object asset;
            if (s_Cache.TryGetValue(path, out asset))
                return asset;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json"))
            {
                GameObject prefab = Description.LoadPrefab(File.ReadAllText(file + ".json"));
                prefab.name = name;
                asset = prefab;
            }
            else if (File.Exists(file + ".xml") || File.Exists(file + ".txt"))
                asset = new TextAsset(File.ReadAllText(File.Exists(file + ".xml") ? file + ".xml" : file + ".txt"));
            else if (File.Exists(file + ".png"))
                asset = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
            else if (File.Exists(file + ".wav"))
                asset = new AudioClip();
            if (asset != null)
                asset.name = name;
            s_Cache[path] = asset;
            return asset;
        }
    }

    public enum ThreadPriority
    {
        Low,
        BelowNormal,
        Normal,
        High
    }

    public class AssetBundleCreateRequest : YieldInstruction
    {
    }

    /// <summary>
    /// A real request: http and https through .NET, file:// from disk. It is done on the first frame
    /// after it was made, which waits for the answer, so a run does not depend on how fast it came.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly Task<byte[]> m_Task;
        private readonly int m_Frame;
        private byte[] m_Bytes;
        private string m_Error;
        private bool m_Done;

        public WWW(string url)
        {
            this.url = url;
            m_Frame = Engine.s_FrameCount;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                m_Task = Task.Run(() => File.ReadAllBytes(uri.LocalPath));
            else
                m_Task = s_Client.GetByteArrayAsync(url);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get
            {
                if (!m_Done && Engine.s_FrameCount > m_Frame)
                {
                    try
                    {
                        m_Bytes = m_Task.GetAwaiter().GetResult();
                    }
                    catch (Exception e)
                    {
                        m_Error = e.Message;
                    }
                    m_Done = true;
                }
                return m_Done;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// Only 0 or 1; Unity reports the fraction downloaded.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        public string error { get { return isDone ? m_Error : null; } }

        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// Gives a texture that has only the PNG's size and no pixels, where Unity decodes the
        /// image.
        /// </summary>
        public Texture2D texture { get { return m_Bytes == null ? null : Texture2D.FromPng(bytes); } }

        /// <summary>
        /// Does nothing; Unity's Dispose aborts the request and frees it.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>One pointer, as a mouse and as one touch, fed by the host between frames.</summary>
    public static class Input
    {
        private static Vector2 s_Position;
        private static bool s_Pressed;
        private static bool s_WasPressed;
        private static bool s_Down;
        private static bool s_Up;
        private static readonly Queue<KeyValuePair<Vector2, bool>> s_Feed = new Queue<KeyValuePair<Vector2, bool>>();

        internal static void Feed(Vector2 pos, bool pressed)
        {
            s_Feed.Enqueue(new KeyValuePair<Vector2, bool>(pos, pressed));
        }

        /// <summary>One fed change a frame, so a press and its release fall on different frames.</summary>
        internal static void BeginFrame()
        {
            if (s_Feed.Count > 0)
            {
                KeyValuePair<Vector2, bool> f = s_Feed.Dequeue();
                s_Position = f.Key;
                s_Pressed = f.Value;
            }
            s_Down = s_Pressed && !s_WasPressed;
            s_Up = !s_Pressed && s_WasPressed;
            s_WasPressed = s_Pressed;
        }

        public static Vector3 mousePosition { get { return new Vector3(s_Position.x, s_Position.y, 0); } }

        /// <summary>
        /// Only button 0 is modelled; the right and middle buttons always read false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }

        public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
    }
}
