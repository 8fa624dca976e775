// Stand-in for the Unity engine's services and value types (UnityEngine): math, time, logging, the
// application and its paths, input, player prefs, resources (text files from the output's Resources
// folder; blank placeholder art and audio, as all art is missing), renderers, canvas groups, audio
// sources that record what they play, scene loading (UnityEngine.SceneManagement), analytics
// (UnityEngine.Analytics).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp(t, 0f, 1f); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp(t, 0f, 1f); return a + (b - a) * t; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    [Serializable]
    public struct Quaternion
    {
        [SerializeField] private Vector3 m_Euler;
        public static Quaternion identity { get { return new Quaternion(); } }
        public Vector3 eulerAngles { get { return m_Euler; } }

        // The angles come back in [0, 360), as the engine gives them.
        public static Quaternion Euler(float x, float y, float z)
        {
            Func<float, float> wrap = a => ((a % 360f) + 360f) % 360f;
            return new Quaternion { m_Euler = new Vector3(wrap(x), wrap(y), wrap(z)) };
        }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class ColorUtility
    {
        // "#RGB", "#RRGGBB" or "#RRGGBBAA"; anything else fails and gives the default colour.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            // Only "#RGB", "#RRGGBB" and "#RRGGBBAA" parse in this stub, while Unity also takes
            // "#RGBA" and colour names such as "red".
            if (htmlString == null || !htmlString.StartsWith("#")) return false;
            string hex = htmlString.Substring(1);
            if (hex.Length == 3) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages only go into StandIn.Logs here, where Unity writes them to its console.
        /// </summary>
        public static void Log(object message) { StandIn.Logs.Add(Convert.ToString(message)); }
        public static void LogWarning(object message) { StandIn.Logs.Add("Warning: " + message); }
        public static void LogError(object message) { StandIn.Logs.Add("Error: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath { get { return StandIn.DataPath; } }
        public static string persistentDataPath { get { return StandIn.PersistentDataPath; } }
        public static NetworkReachability internetReachability { get { return StandIn.InternetReachability; } }
        public static string loadedLevelName { get { return StandIn.LoadedScene; } }
        /// <summary>
        /// The address is only recorded here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); }
        /// <summary>
        /// This only sets a flag, where Unity closes the player.
        /// </summary>
        public static void Quit() { StandIn.Quit = true; }
    }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return StandIn.keysDown.Contains(key); }
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return StandIn.prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { StandIn.prefs[key] = value; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object
    {
        /// <summary>A clip of that name; its samples are not kept, as audio plays nothing here.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>The output's Resources folder, where the game's data files are copied.</summary>
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return StandIn.Prefabs.TryGetValue(path, out GameObject prefab) ? prefab as T : null;
            string key = typeof(T).Name + ":" + path;
            if (StandIn.assets.TryGetValue(key, out Object cached)) return cached as T;
            // Sprites and audio clips come back blank for any path, so a missing one still loads
            // here, where Unity gives null; a text asset is null only when no file of that name
            // exists.
            Object asset = null;
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
                if (files.Length > 0) asset = new TextAsset(File.ReadAllText(files[0]));
            }
            else if (typeof(T) == typeof(Sprite)) asset = new Sprite();
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip();
            if (asset == null) return null;
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            StandIn.assets[key] = asset;
            return (T)asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    /// <summary>Plays nothing: records in StandIn.Played the names of the clips it is told to play.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing is heard here: loop, volume and pitch are ignored, and isPlaying stays true
        /// until Stop, while in Unity a clip that does not loop stops playing when it ends.
        /// </summary>
        public void Play() { if (m_Clip != null) { isPlaying = true; StandIn.Played.Add(m_Clip.name); } }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) StandIn.Played.Add(clip.name); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the old scene's root objects, all but those kept on load, then has the host build the new one.</summary>
        public static void LoadScene(string sceneName)
        {
            // The scene is switched at once, within this call, where Unity completes LoadScene on
            // the next frame.
            StandIn.DestroyRoots(true);
            StandIn.LoadedScene = sceneName;
            StandIn.SceneLoader?.Invoke(sceneName);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // The event is only recorded and the result is always Ok here, where Unity sends it to
            // its analytics service and can report other results.
            StandIn.AnalyticsEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}
