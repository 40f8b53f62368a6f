// Stand-in for the Unity engine: objects, components, transforms and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the object into the running scene: its components with their field values, where a
        /// field that pointed at the original, or at one of its components, points at the clone's own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var c in original.components.Skip(1))
            {
                var n = (Component)c.MemberwiseClone();
                n.gameObject = clone;
                clone.components.Add(n);
            }
            foreach (var n in clone.components.Skip(1))
                for (var t = n.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, Remap(f.GetValue(n), original, clone));
            return clone;
        }
        static object Remap(object v, GameObject from, GameObject to) =>
            v is Array a ? a.Clone()
            : v is ICollection ? Activator.CreateInstance(v.GetType(), v)
            : ReferenceEquals(v, from) ? to
            : v is Component c && ReferenceEquals(c.gameObject, from) ? to.components[from.components.IndexOf(c)]
            : v;

        /// <summary>Removes the object at the end of the frame in which t seconds of game time have passed.</summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            // Only a GameObject can be destroyed here, and no OnDestroy is sent. Unity's Destroy
            // also takes components and calls OnDestroy.
            float due = Time.time + t;
            Engine.doomed[obj] = Engine.doomed.TryGetValue(obj, out var d) ? Math.Min(d, due) : due;
        }

        public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A prefab is kept out of the running scene: only its clones play.</summary>
        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!prefab)
                Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag here. Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is sent here. Unity calls Awake on a behaviour added to an active object.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => gameObject.destroyed;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>A child's world position and rotation follow its parent's.</summary>
    public class Transform : Component
    {
        /// <summary>
        /// A plain field here, so setting it keeps localPosition and the world position moves with
        /// the new parent. Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class HideInInspector : Attribute { }

    /// <summary>The host's part: it registers scenes with SceneManager, sets Input and runs frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float>();
        internal static string pending;
        static bool inFrame;

        internal static List<T> Live<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>
        /// One frame, 1/60 s unless given, of game time scaled by Time.timeScale: every Start due,
        /// then every Update, then physics, then the destroys and the scene load that fall due.
        /// </summary>
        public static void Frame(float seconds = 1 / 60f)
        {
            Time.deltaTime = Time.timeScale * seconds;
            Time.time += Time.deltaTime;
            inFrame = true;
            foreach (var b in Live<MonoBehaviour>())
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            Physics.Step(Time.deltaTime);
            foreach (var (o, due) in doomed.ToList())
                if (due <= Time.time)
                {
                    doomed.Remove(o);
                    o.destroyed = true;
                    objects.Remove(o);
                }
            inFrame = false;
            Input.EndFrame();
            if (pending != null)
                Load();
        }

        internal static void Load()
        {
            if (inFrame)
                return;
            foreach (var o in objects)
                o.destroyed = true;
            objects.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            SceneManager.Build(pending);
            pending = null;
        }
    }
}
