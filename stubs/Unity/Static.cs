// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, saved preferences,
// logging, immediate-mode labels and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Follows the host's fixed frame steps, never the wall clock.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; timeScale = 1f; }
    }

    public static class Debug
    {
        internal static readonly List<string> messages = new List<string>();
        internal static bool echo;
        public static void Log(object message)
        {
            messages.Add(message?.ToString());
            if (echo) Console.WriteLine(message);
        }
        public static void LogError(object message)
        {
            messages.Add("ERROR: " + message);
            Console.Error.WriteLine(message);
        }
    }

    public struct Touch
    {
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>One pointer (the mouse and one finger) that the host moves. As on a device, the finger has
    /// no delta in the frame it lands and still counts in the frame it lifts.</summary>
    public static class Input
    {
        static Vector3 position, delta;
        static bool held, pressed, released;
        public static Vector3 mousePosition => position;
        public static int touchCount => held || released ? 1 : 0;
        public static Touch[] touches => held || released ? new[] { new Touch { deltaPosition = delta } } : new Touch[0];
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? delta.x * 0.1f : axisName == "Mouse Y" ? delta.y * 0.1f : 0f;
        /// <summary>
        /// Only button 0 ever reports a press or release in this stub, whereas Unity also reports
        /// the right and middle mouse buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        internal static void Set(Vector3 p, bool down)
        {
            delta = down && !held ? Vector3.zero : p - position;
            position = p;
            pressed = down && !held;
            released = !down && held;
            held = down;
        }
        internal static void EndFrame() { delta = Vector3.zero; pressed = released = false; }
        internal static void Reset() { position = delta = Vector3.zero; held = pressed = released = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, whereas Unity reports the size of the actual window
        /// or display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        /// <summary>The environment variable PERSISTENT_DATA_PATH, else a per-user folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-stand-in");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always "1.0" here, whereas Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";

        /// <summary>No renderer: writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Be(w).Concat(Be(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png.ToArray());
        }

        static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be(data.Length));
            s.Write(body);
            s.Write(Be((int)~crc));
        }
    }

    /// <summary>Kept in a file in the data folder.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Read() => System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Write(string key, string value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value;
            System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "\t" + p.Value));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static float GetFloat(string key) => Read().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
        public static int GetInt(string key) => Read().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetFloat(string key, float value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void DeleteAll() => System.IO.File.Delete(File);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            ((uint)Environment.MachineName.Aggregate(17, (h, c) => h * 31 + c)).ToString("x8");
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        /// <summary>No renderer: the label's text and place are kept for the host to print.</summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text + " @(" + position.x + "," + position.y + ")");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute
    {
        public int order { get; set; }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }
}
