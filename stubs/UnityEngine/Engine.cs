// Stand-in for the Unity engine, which is not rebuilt here: the object model the game's scripts run on,
// with only the members they call, and the host's side that Unity keeps inside (scene builders by name,
// the frame step, quit and a reset for tests). No physics and no rendering run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => a || b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only a GameObject can be cloned here: a component passed in becomes null through the as
        /// cast and Clone throws, whereas Unity clones the component's object and returns the
        /// copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone(original as GameObject, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)(Object)Engine.Clone(original as GameObject, position);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void Destroy(Object obj, float t) => Engine.delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        public static void DestroyObject(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, neither Awake nor OnEnable is called here; the new behaviour's first
        /// callback is Start on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // "a/b" finds an active object named b whose parent is named a.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            return Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, path, path.Length - 1));
        }

        private static bool Matches(Transform t, string[] path, int i) => t != null && t.name == path[i] && (i == 0 || Matches(t.parent, path, i - 1));

        // Calls that method, private too, on this object's behaviours.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    // position is world, localPosition is relative to parent; setting parent keeps the world position.
    public class Transform : Component
    {
        public Vector3 localPosition;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            // Unlike Unity, the parents' rotation and scale are ignored: world position is just
            // the sum of the local positions up the chain.
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
                position = world;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The host's side: what Unity does around the scripts.
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static string pendingLevel;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float due;
        }

        // Keeps the object out of the scene, as a prefab or resource.
        public static GameObject Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
            return gameObject;
        }

        // One frame: a pending LoadLevel, Start of new behaviours, Update, coroutines, due destroys; then 1/30 s passes.
        public static void Frame()
        {
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (GameObject root in roots.ToArray())
                {
                    if (!root.kept) Destroy(root);
                }
                Application.loadedLevelName = level;
                Scenes[level]();
            }
            // Behaviours added during Start are not started, so they wait for the next frame either way.
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b)) Call(b, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                // A coroutine stops only when its owner is destroyed; Unity also stops it when the
                // object is deactivated.
                if (!routine.owner) routines.Remove(routine);
                else if (Time.time >= routine.due) Step(routine);
            }
            foreach (KeyValuePair<Object, float> pair in delayed.ToArray())
            {
                if (Time.time < pair.Value) continue;
                delayed.Remove(pair);
                Destroy(pair.Key);
            }
            frame++;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) Destroy(root);
            routines.Clear();
            delayed.Clear();
            Scenes.Clear();
            Assets.Clear();
            pendingLevel = null;
            frame = 0;
        }

        internal static List<GameObject> Objects()
        {
            List<GameObject> all = new List<GameObject>();
            roots.ForEach(root => AddTree(all, root));
            return all;
        }

        private static void AddTree(List<GameObject> all, GameObject g)
        {
            all.Add(g);
            g.transform.children.ForEach(child => AddTree(all, child.gameObject));
        }

        private static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        // An exception in a script's callback is printed, as Unity logs it, and the frame goes on.
        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                methods[(b.GetType(), method)] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext()) routines.Remove(routine);
                else routine.due = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
            }
            catch (Exception e)
            {
                routines.Remove(routine);
                Console.WriteLine(e);
            }
        }

        internal static void Destroy(Object obj)
        {
            // Unlike Unity, which destroys after the current frame's updates, the object is
            // removed here and equals null at once.
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in g.components.ToArray()) Destroy(c);
                if (g.transform.parent == null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
            }
            else
            {
                Component component = (Component)obj;
                if (component is MonoBehaviour b) Call(b, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // A new root: each component a new instance of its type with its public fields copied, references
        // into the original's tree pointing at the clone's counterparts.
        internal static GameObject Clone(GameObject original, Vector3? position)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                // Only public fields are copied, and collections other than arrays keep the new
                // instance's defaults, whereas Unity also copies SerializeField private fields and
                // serialized lists.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object o && map.TryGetValue(o, out Object counterpart)) value = counterpart;
                    else if (value is ICollection && !(value is Array)) continue;
                    field.SetValue(pair.Value, value);
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position ?? original.transform.position;
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component component = (Component)Activator.CreateInstance(c.GetType());
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }
    }
}
