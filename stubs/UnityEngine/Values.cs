// Stand-in for the Unity engine's values and services: vectors, colours, maths, time, input,
// the screen, the application and the log.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0f);
        }
    }

    public struct Vector3 {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f), one = new Vector3(1f, 1f, 1f), up = new Vector3(0f, 1f, 0f);

        public Vector3(float x, float y, float z = 0f) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static bool operator ==(Vector3 a, Vector3 b) {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b) {
            return !(a == b);
        }

        public override bool Equals(object o) {
            return o is Vector3 v && v == this;
        }

        public override int GetHashCode() {
            return (x, y, z).GetHashCode();
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Color {
        public float r, g, b, a;
        public static readonly Color white = new Color(1f, 1f, 1f, 1f), clear = new Color(0f, 0f, 0f, 0f);

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color from, Color to, float t) {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf {
        public static float Clamp01(float t) {
            return Math.Clamp(t, 0f, 1f);
        }

        public static float SmoothStep(float from, float to, float t) {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        // max is left out.
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }

        // max is included.
        public static float Range(float min, float max) {
            return min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
        }
    }

    public static class Time {
        public static float deltaTime = 1f / 60f;
        public static int frameCount;
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>
    /// The host sets the tap (in pixels) or key of the frame to come; they last that frame.
    /// </summary>
    public static class Input {
        public static Vector3 mousePosition;
        internal static bool tap;
        internal static KeyCode key;

        public static bool GetMouseButtonDown(int button) {
            return button == 0 && tap;
        }

        public static bool GetKeyDown(KeyCode k) {
            return k == key;
        }

        internal static void Clear() {
            tap = false;
            key = KeyCode.None;
        }
    }

    public static class Screen {
        public static int width = 480, height = 800;
    }

    public enum SystemLanguage { English, Portuguese, Spanish }

    public static class Application {
        /// <summary>
        /// PERSISTENT_DATA_PATH, else a folder under the user's home; made if missing.
        /// </summary>
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".4Round");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage {
            get {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.English;
                }
            }
        }

        // The level loads at the end of the frame.
        public static void LoadLevel(int index) {
            Player.nextLevel = index;
        }

        public static void Quit() {
            Player.Quit = true;
        }
    }
}
