// Stand-in for the Unity engine's core: objects, components, the loaded scene, the player loop and
// coroutines. There is no scene file, so the scene is resolved as the code asks for it, the way a
// scene and the inspector would hold it: GameObject.Find and Transform.Find make what they don't
// find, GetComponent adds what is missing, and a MonoBehaviour's null public object fields get the
// scene object named like the field. The host program (player/) and the tests drive it through Engine.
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

        public virtual string name { get; set; }

        internal virtual bool IsDestroyed => destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object o) => o is Object other ? this == other : base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be cloned here: any other original, such as a component, fails the
        /// cast with InvalidCastException, while Unity clones the component's whole object and
        /// returns the copy of that component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone(null);

        /// <summary>
        /// Only a GameObject can be destroyed here: a component fails the cast with
        /// InvalidCastException, while Unity removes just that component from its object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy((GameObject)obj, t);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform { go = this };
            if (inScene)
                Engine.roots.Add(transform);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes: OnEnable and OnDisable are never called here, while Unity calls
        /// them on the object's components when it is activated or deactivated.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>Finds an object by name anywhere in the scene, else makes it at the root.</summary>
        public static GameObject Find(string name) => Engine.Find(name) ?? new GameObject(name);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Existing(type) ?? AddComponent(type);

        internal Component Existing(Type type) => type.IsInstanceOfType(transform) ? transform : components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() => (T)(object)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.Added(b, true);
            return c;
        }

        /// <summary>
        /// The object's T, else the first in its children depth first, else a T added here. A text or
        /// image is the object's own label (made when missing), so a child's label made first, such as
        /// a cost button's "Buy 10" Info, is not taken for it.
        /// </summary>
        public T GetComponentInChildren<T>() => (T)(object)(typeof(UI.Graphic).IsAssignableFrom(typeof(T)) ? GetComponent(typeof(T))
            : InChildren(typeof(T)) ?? AddComponent(typeof(T)));

        internal Component InChildren(Type type)
        {
            var found = Existing(type);
            foreach (var child in transform.children)
                found ??= child.gameObject.InChildren(type);
            return found;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent is null ? name + "(Clone)" : name, parent is null) { active = active };
            transform.CopyTo(copy.transform);
            if (parent != null)
                copy.transform.Attach(parent);
            foreach (var child in transform.children.ToList())
                child.gameObject.Clone(copy.transform);
            foreach (var c in components)
                copy.components.Add(c.CloneFor(copy));
            foreach (var b in copy.components.OfType<MonoBehaviour>())
                Engine.Added(b, false);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name { get => go.name; set => go.name = value; }

        internal override bool IsDestroyed => go.destroyed;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponents<T>() => go.GetComponents<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            // MemberwiseClone copies each field as it is, so a copied component's references to
            // objects inside the cloned hierarchy still point at the originals, while Unity points
            // such references at the matching copies.
            var c = (Component)MemberwiseClone();
            c.go = owner;
            return c;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.All).Invoke(this, null));

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Always a RectTransform. Positions are translations only (no rotation or scale).</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent => parentT;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }

        public int childCount => children.Count;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Attach(p);
            if (worldPositionStays)
                position = world;
        }

        internal void Attach(Transform p)
        {
            Detach();
            parentT = p;
            (p is null ? Engine.roots : p.children).Add(this);
        }

        internal void Detach()
        {
            (parentT is null ? Engine.roots : parentT.children).Remove(this);
            parentT = null;
        }

        /// <summary>A child by name or path ('/'), made when missing.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                t = t.children.FirstOrDefault(c => c.name == part) ?? t.AddChild(part);
            return t;
        }

        public Transform FindChild(string path) => Find(path);

        /// <summary>
        /// A missing index makes children named after their indexes until it exists (GetChild(2) on
        /// an object with no children makes "0", "1" and "2"), while Unity throws for an index out
        /// of range.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index)
                AddChild(children.Count.ToString());
            return children[index];
        }

        Transform AddChild(string childName)
        {
            var child = new GameObject(childName, false).transform;
            child.Attach(this);
            return child;
        }

        List<Transform> Siblings => parentT is null ? Engine.roots : parentT.children;

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            Siblings.Remove(this);
            Siblings.Insert(Math.Clamp(index, 0, Siblings.Count), this);
        }

        public void Translate(Vector3 translation) => position += translation;

        internal virtual void CopyTo(Transform copy)
        {
            copy.localPosition = localPosition;
            copy.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, pivot;

        internal override void CopyTo(Transform copy)
        {
            base.CopyTo(copy);
            var r = (RectTransform)copy;
            (r.sizeDelta, r.anchorMin, r.anchorMax, r.pivot) = (sizeDelta, anchorMin, anchorMax, pivot);
        }
    }

    public class YieldInstruction
    {
        internal virtual bool KeepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly double until;

        public WaitForSeconds(float seconds) => until = Engine.time + seconds;

        internal override bool KeepWaiting => Engine.time < until - 1e-6;
    }

    /// <summary>
    /// Yielded as a wait, a Coroutine never keeps waiting, so the yielding coroutine resumes on the
    /// next frame rather than when the yielded one ends, as it would in Unity.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        int yieldedFrame;

        internal bool Ready => Engine.frame > yieldedFrame && !(waitFor is YieldInstruction y && y.KeepWaiting);

        /// <summary>Runs to the next yield; a yielded IEnumerator runs to its end first.</summary>
        internal void Step()
        {
            try
            {
                while (stack.Count > 0 && !owner.IsDestroyed)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                        stack.Pop();
                    else if (top.Current is IEnumerator nested)
                        stack.Push(nested);
                    else
                    {
                        (waitFor, yieldedFrame) = (top.Current, Engine.frame);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Engine.coroutines.Remove(this);
        }
    }

    /// <summary>
    /// The player loop for the host and the tests: each frame is 0.02 s of game time and runs Start
    /// for new components, then FixedUpdate, Update and the coroutines on active objects.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Builds a scene by name; the host sets it.</summary>
        public static Action<string> sceneLoader;
        public static List<Exception> errors = new List<Exception>();
        public static bool quit;
        /// <summary>TYPE.field to the name of the object the scene assigns it, where the names differ; the host sets it.</summary>
        public static Dictionary<string, string> bindings = new Dictionary<string, string>();
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static int frame;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static AsyncOperation pendingScene;
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<(GameObject go, double due)> doomed = new List<(GameObject, double)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static List<GameObject> Roots => roots.Select(t => t.gameObject).ToList();

        /// <summary>Destroys the loaded scene and builds the named one.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var t in roots.ToList())
                DestroyNow(t.gameObject);
            sceneLoader(sceneName);
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0 && !quit; n--)
                Frame();
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            frame++;
            (keysDown, keysNext) = (keysNext, keysDown);
            keysNext.Clear();
            var live = behaviours.ToList();
            foreach (var b in live.Where(b => !b.started && Active(b)))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    StartCoroutine(b, routine);
            }
            foreach (var b in live.Where(b => b.started && Active(b)))
                Call(b, "FixedUpdate");
            // LateUpdate is never called here, while Unity calls it after every Update of the
            // frame.
            foreach (var b in live.Where(b => b.started && Active(b)))
                Call(b, "Update");
            coroutines.RemoveAll(c => c.owner.IsDestroyed);
            foreach (var c in coroutines.ToList().Where(c => c.Ready && Active(c.owner)))
                c.Step();
            foreach (var d in doomed.Where(d => d.due <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.go);
            }
            if (pendingScene?.allowSceneActivation == true)
            {
                var op = pendingScene;
                pendingScene = null;
                LoadScene(op.sceneName);
                (op.progress, op.isDone) = (1f, true);
            }
        }

        /// <summary>Sends a message such as OnApplicationPause to every component that defines it.</summary>
        public static void SendMessage(string method, object arg)
        {
            foreach (var b in behaviours.ToList())
                Call(b, method, arg);
        }

        /// <summary>The key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        /// <summary>An object by name anywhere in the scene, depth first; null when there is none.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in roots)
            {
                var found = Search(root, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject Search(Transform t, string name)
        {
            if (t.name == name)
                return t.gameObject;
            foreach (var child in t.children)
            {
                var found = Search(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static bool Active(MonoBehaviour b) => !b.IsDestroyed && b.gameObject.activeInHierarchy;

        /// <summary>Fills the null public object fields of a new component as the inspector would, then wakes it.</summary>
        internal static void Added(MonoBehaviour b, bool wire)
        {
            foreach (var f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => wire && f.GetValue(b) is null))
            {
                if (!bindings.TryGetValue(b.GetType().Name + "." + f.Name, out string objectName))
                    objectName = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(b, GameObject.Find(objectName));
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    f.SetValue(b, GameObject.Find(objectName).GetComponent(f.FieldType));
                else if (f.FieldType == typeof(Sprite))
                    f.SetValue(b, new Sprite { name = objectName });
            }
            behaviours.Add(b);
            // Awake runs at once here even when the object is inactive, while Unity holds Awake
            // back until the object is first active.
            Call(b, "Awake");
        }

        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethod(name, All);
            if (method is null)
                return null;
            try
            {
                return method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void Destroy(GameObject go, float delay) => doomed.Add((go, time + delay));

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (var child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            foreach (var b in go.components.OfType<MonoBehaviour>())
            {
                Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            go.destroyed = true;
            go.transform.Detach();
        }
    }
}
