// Stand-in for the Unity engine's components and assets: the camera, sound (printed), sprites,
// texts, textures, pictures read from file:// URLs, and 2D colliders. Nothing is drawn.
using System;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine {

    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        public static Camera main {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        public float aspect {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            // Every camera is treated as orthographic and unrotated here. In Unity a new camera is
            // perspective unless set otherwise, and this mapping holds only for orthographic ones.
            return new Vector3(c.x + (p.x * 2f / Screen.width - 1f) * orthographicSize * aspect, c.y + (p.y * 2f / Screen.height - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) * Screen.width / 2f, ((p.y - c.y) / orthographicSize + 1f) * Screen.height / 2f, p.z - c.z);
        }
    }

    public class AudioListener : Behaviour {
    }

    public class AudioClip : Object {
    }

    /// <summary>
    /// The speaker's stand-in: prints which clip plays or stops. A clip set before waking plays
    /// then, as with Unity's playOnAwake.
    /// </summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;

        private void Awake() {
            if (clip) {
                Play();
            }
        }

        public void Play() {
            Debug.Log("Sound: " + gameObject.name + " plays " + clip?.name);
        }

        public void Stop() {
            Debug.Log("Sound: " + gameObject.name + " stops " + clip?.name);
        }
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            // The pivot is ignored here, unlike Unity, where it sets the sprite's origin.
            return new Sprite { name = texture.name, texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
        public Sprite sprite;

        internal override string Describe() {
            return "colour " + color + " sprite " + sprite?.name;
        }
    }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;

        internal override string Describe() {
            return "colour " + color + " text \"" + text + "\"";
        }
    }

    public class Texture2D : Object {
        public int width, height;
        private Color[] pixels;

        public Texture2D(int width, int height) {
            Resize(width, height);
        }

        public Color[] GetPixels() {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors) {
            pixels = (Color[])colors.Clone();
        }

        // The pixels are undefined after a resize until they are set.
        public bool Resize(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>
        /// Does nothing here; Unity's Apply uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() {
        }
    }

    /// <summary>
    /// Reads file:// URLs from disk; texture decodes a PNG or JPEG, and is null when the file is
    /// missing or is no picture.
    /// </summary>
    public class WWW {
        private readonly string url;

        public WWW(string url) {
            this.url = url;
        }

        public Texture2D texture {
            get {
                string path = url.StartsWith("file://") ? url.Substring(7) : null;
                if (path == null || !File.Exists(path)) {
                    return null;
                }
                try {
                    ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
                    var texture = new Texture2D(image.Width, image.Height) { name = Path.GetFileName(path) };
                    byte[] d = image.Data;
                    // Rows are kept in the decoder's order, top row first, whereas Unity's pixel
                    // arrays start from the bottom row.
                    texture.SetPixels(Enumerable.Range(0, image.Width * image.Height).Select(i => new Color(d[4 * i] / 255f, d[4 * i + 1] / 255f, d[4 * i + 2] / 255f, d[4 * i + 3] / 255f)).ToArray());
                    return texture;
                }catch (Exception) {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Sizes are in local units, scaled by the object's world scale.
    /// </summary>
    public abstract class Collider2D : Behaviour {
        // Half the size of a box; a circle's radius in x.
        internal abstract Vector2 Extent();

        internal virtual bool Round {
            get { return false; }
        }

        internal bool Overlaps(Collider2D other) {
            return Touch(transform.position - other.transform.position, Extent(), Round, other.Extent(), other.Round);
        }

        internal bool Holds(Vector2 point) {
            return Touch(transform.position - (Vector3)point, Extent(), Round, new Vector2(0f, 0f), false);
        }

        // d is the offset between the centres.
        private static bool Touch(Vector2 d, Vector2 a, bool roundA, Vector2 b, bool roundB) {
            if (roundA && roundB) {
                return d.x * d.x + d.y * d.y <= (a.x + b.x) * (a.x + b.x);
            }
            if (roundA || roundB) {
                Vector2 box = roundA ? b : a;
                float radius = roundA ? a.x : b.x;
                float dx = Math.Max(Math.Abs(d.x) - box.x, 0f), dy = Math.Max(Math.Abs(d.y) - box.y, 0f);
                return dx * dx + dy * dy <= radius * radius;
            }
            return Math.Abs(d.x) <= a.x + b.x && Math.Abs(d.y) <= a.y + b.y;
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 Extent() {
            Vector3 scale = transform.lossyScale;
            return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        internal override bool Round {
            get { return true; }
        }

        internal override Vector2 Extent() {
            Vector3 scale = transform.lossyScale;
            return new Vector2(radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)), 0f);
        }
    }

    public static class Physics2D {
        public static Collider2D OverlapPoint(Vector2 point) {
            return Player.Active().SelectMany(go => go.components).OfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Holds(point));
        }
    }
}

namespace UnityEngine.UI {

    public class Text : Behaviour {
        public string text = "";

        internal override string Describe() {
            return "text \"" + text + "\"";
        }
    }

    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Describe() {
            return "colour " + color + " sprite " + sprite?.name;
        }
    }
}
