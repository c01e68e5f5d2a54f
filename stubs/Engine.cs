// Stand-in for the game engine's object model (UnityEngine): scenes, game objects and their
// components, the scripts' lifecycle found by name, Invoke and coroutines on game time, 2D trigger
// contacts from overlapping boxes and one frame's input. No renderer and no physics simulation:
// what a player would see or hear is printed, a line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds a scene's objects, as the editor would have laid them out, by build index.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static bool QuitRequested;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static bool building;
        internal static int activeScene = -1, pendingScene = -1, frame;
        static GameObject tapped;
        static double clock;

        public static IEnumerable<GameObject> Objects => objects;

        public static void Print(string line)
        {
            if (!building) Console.WriteLine(line);
        }

        /// <summary>Takes an object built for a scene out of it, to serve as a prefab.</summary>
        public static void Prefab(GameObject go)
        {
            foreach (var g in go.Tree()) objects.Remove(g);
        }

        /// <summary>A click on the object in the next frame: mouse button 0 down, OnMouseDown on its scripts.</summary>
        public static void Tap(GameObject go)
        {
            tapped = go;
        }

        public static void Step(float deltaTime)
        {
            if (pendingScene >= 0) Load();
            frame++;
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            Time.time = (float)clock;
            foreach (var mb in Live())
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
            Contacts();
            Input.mouseDown = tapped != null;
            if (tapped != null && tapped.activeInHierarchy)
                foreach (var mb in tapped.components.OfType<MonoBehaviour>()) Call(mb, "OnMouseDown");
            tapped = null;
            foreach (var mb in Live())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r) || r.frame == frame || Time.time + 0.0001f < r.at) continue;
                if (r.invoke != null) { routines.Remove(r); Call(r.owner, r.invoke); }
                else if (r.owner.gameObject.activeInHierarchy) Advance(r);
                else routines.Remove(r);
            }
            Input.Clear();
        }

        static void Load()
        {
            // Only OnDisable is sent to the old scene's scripts; Unity also sends OnDestroy, which
            // never runs in this stub.
            foreach (var mb in Live()) if (mb.awoken) Call(mb, "OnDisable");
            objects.Clear();
            routines.Clear();
            contacts.Clear();
            tapped = null;
            activeScene = pendingScene;
            pendingScene = -1;
            if (Scenes.TryGetValue(activeScene, out var build))
            {
                building = true;
                try { build(); } finally { building = false; }
                Print("[scene] " + activeScene + " loaded");
            }
            else Print("[scene] " + activeScene + " loaded: nothing to build here, the scene is empty");
            Awaken(objects.ToList());
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToList();
        }

        /// <summary>Awake (once) and OnEnable on the active scripts of these objects.</summary>
        internal static void Awaken(IEnumerable<GameObject> gos)
        {
            foreach (var g in gos.ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!g.activeInHierarchy) break;
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    if (mb.enabled) Call(mb, "OnEnable");
                }
        }

        internal static void Advance(Coroutine r)
        {
            try
            {
                if (!r.body.MoveNext()) { routines.Remove(r); return; }
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Console.WriteLine("[exception] " + r.owner.GetType().Name + " coroutine: " + e);
                return;
            }
            // Only WaitForSeconds delays; any other yielded value, including a nested Coroutine,
            // resumes next frame, whereas Unity waits for a nested coroutine to finish.
            r.at = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
            r.frame = frame;
        }

        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            var m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Console.WriteLine("[exception] " + mb.GetType().Name + "." + method + ": " + e.InnerException); }
        }

        static void Contacts()
        {
            var colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            contacts.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // Any two enabled, overlapping colliders trigger here, with no Rigidbody2D and
                    // no trigger flag needed, unlike Unity.
                    if (a.Overlaps(b) ? contacts.Add((a, b)) : contacts.Remove((a, b)))
                    {
                        var message = contacts.Contains((a, b)) ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                        foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, message, b);
                        foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, message, a);
                    }
                }
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Copies the prefab's objects and scripts; references inside the prefab point at the copies.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var copies = new Dictionary<object, object>();
            var copy = source.Copy(null, copies);
            copy.name = source.name + "(Clone)";
            // Components are MemberwiseClone copies, so list and array fields stay shared with the
            // original, whereas Unity gives the clone its own copies; only direct Object fields
            // are remapped.
            foreach (var mb in copies.Values.OfType<MonoBehaviour>())
                for (var type = mb.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(mb) is Object value && copies.TryGetValue(value, out var mapped))
                            field.SetValue(mb, mapped);
            copy.transform.position = position;
            if (!Engine.building) Engine.Awaken(copy.Tree());
            return (T)copies[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public IEnumerable<Component> Components => components;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>Shows or hides the object; its scripts get OnEnable / OnDisable (and a first Awake).</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.Print((value ? "[show] " : "[hide] ") + name);
            if (Engine.building || !Engine.objects.Contains(this) || was == activeInHierarchy) return;
            if (value)
                Engine.Awaken(Tree());
            else
                foreach (var mb in Tree().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken && mb.enabled).ToList())
                    Engine.Call(mb, "OnDisable");
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }

        internal GameObject Copy(Transform parent, Dictionary<object, object> copies)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = tag, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var k = c.Clone(copy);
                copy.components.Add(k);
                copies[c] = k;
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Copy(copy.transform, copies);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        internal Component Clone(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour mb) mb.awoken = mb.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        /// <summary>
        /// Fixed, since this stub has no rotation; Unity's up turns with the object.
        /// </summary>
        public Vector3 up => new Vector3(0f, 1f, 0f);

        /// <summary>World position: a child moves with its parent.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are not applied, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            // The local position is kept, so the world position moves with the new parent; Unity's
            // SetParent keeps the world position by default.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.routines.Add(new Coroutine { owner = this, invoke = methodName, at = Time.time + time, frame = Engine.frame });
        }

        public void CancelInvoke()
        {
            Engine.routines.RemoveAll(r => r.owner == this && r.invoke != null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity refuses to start a coroutine.
            var r = new Coroutine { owner = this, body = routine };
            Engine.routines.Add(r);
            Engine.Advance(r);
            return r;
        }
    }

    /// <summary>A running coroutine, or a pending Invoke.</summary>
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal string invoke;
        internal float at;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
