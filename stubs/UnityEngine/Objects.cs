// Stand-in for the Unity engine's objects: game objects, their components and transforms, as the
// game's scripts use them. Player (Player.cs) runs them in place of Unity's player.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public enum HideFlags { None, HideAndDontSave }

    public class Object {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        public static implicit operator bool(Object o) {
            return (object)o != null && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object {
            return Player.Instantiate(original);
        }

        public static void Destroy(Object o) {
            Player.Destroy(o);
        }

        public static void DestroyImmediate(Object o) {
            // Takes the same path as Destroy here, so it cannot act sooner than Destroy the way
            // Unity's DestroyImmediate does.
            Player.Destroy(o);
        }

        /// <summary>
        /// Only a GameObject is accepted here. Unity also takes a component and keeps its object,
        /// while this cast throws for one.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) {
            ((GameObject)o).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Player.Active().SelectMany(go => go.components).OfType<T>().ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        internal bool started;

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class {
            return gameObject.GetComponent<T>();
        }

        // What Describe shows of this component; null shows nothing.
        internal virtual string Describe() {
            return null;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;

        public bool isActiveAndEnabled {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) {
            Player.StartCoroutine(this, routine);
        }
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool kept;

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public bool activeInHierarchy {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        // A Transform added here replaces the object's transform, as a RectTransform does in Unity.
        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this, name = name };
            if (c is Transform t) {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            Player.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : class {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>() where T : class {
            return GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
        }

        public static GameObject Find(string name) {
            // Matches the exact name only; Unity's Find also accepts a path such as Parent/Child.
            return Player.Active().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Player.Active().Where(go => go.tag == tag).ToArray();
        }
    }

    /// <summary>
    /// No rotation: position is the parent's position plus the parent's world scale times
    /// localPosition.
    /// </summary>
    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent {
            get { return parentTransform; }
        }

        public Vector3 lossyScale {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set {
                Vector3 offset = parent == null ? value : value - parent.position, scale = parent == null ? Vector3.one : parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z);
            }
        }

        public void Translate(Vector3 translation) {
            position += translation;
        }

        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }
}
