// Stand-in for the Unity engine (not Unity itself): objects, components, coroutines and the frame loop,
// behaving as Unity documents them.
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
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!(obj is null)) Engine.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.kept = true;
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

        /// <summary>Copies a GameObject with its children and components; Awake and OnEnable run on the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            // Only a GameObject can be copied here; Unity also clones a component, together with
            // its GameObject, and other objects.
            if (source is null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject.");
            GameObject copy = Copy(source, null);
            copy.name = source.name + "(Clone)";
            copy.active = false;
            copy.SetActive(source.active);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            GameObject go = new GameObject(source.name) { active = source.active };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // The shallow copy leaves fields that point at objects in the source hierarchy
                // still pointing there, whereas Unity's Instantiate redirects such references to
                // the matching copies.
                Component k = (Component)c.MemberwiseClone();
                k.owner = go;
                if (k is MonoBehaviour m) { m.awoken = m.started = false; Engine.behaviours.Add(m); }
                go.components.Add(k);
            }
            foreach (Transform t in source.transform) Copy(t.gameObject, go.transform);
            return go;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a is null || a.destroyed ? null : a, b is null || b.destroyed ? null : b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        /// <summary>An asset (a loaded prefab) is not part of the scene until it is instantiated.</summary>
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform { owner = this };
            components.Add(transform);
            if (!asset) Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && !asset && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was, true);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { owner = this };
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.behaviours.Add(m);
                if (activeInHierarchy) m.Activated(true);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Components of active objects in this object and below, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.children.ToArray().SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            // The name must match exactly, so a path containing '/' finds nothing, unlike Unity's
            // GameObject.Find, which also accepts a hierarchy path.
            return FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        Vector3 lossyScale { get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            // This Transform has no rotation, so world position only adds scaled offsets; Unity's
            // also applies each parent's rotation.
            get { return parentTransform is null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform is null) { localPosition = value; return; }
                Vector3 d = value - parentTransform.position, s = parentTransform.lossyScale;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform is null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
            parentTransform = p;
            if (p is null) { if (!gameObject.asset) Engine.roots.Add(gameObject); } else p.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.Activate(gameObject, !was, true);
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = parentTransform?.children;
            if (list == null) { Engine.roots.Remove(gameObject); Engine.roots.Add(gameObject); return; }
            list.Remove(this);
            list.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls neither OnEnable nor OnDisable here, while Unity calls them when
        /// the object is active.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            c.MoveNext();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        internal void Activated(bool on)
        {
            if (on && !awoken) { awoken = true; Call("Awake"); }
            if (enabled) Call(on ? "OnEnable" : "OnDisable");
        }

        /// <summary>Calls a lifecycle method found by name, private ones too; an exception is logged.</summary>
        internal void Call(string method)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = m;
            }
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitOn;
        int waitFrame;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void MoveNext()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
                waitOn = routine.Current;
                waitFrame = Time.frameCount;
                if (waitOn is WaitForSeconds w) waitUntil = Time.time + w.seconds;
            }
            catch (Exception e) { Debug.LogException(e); done = true; }
        }

        /// <summary>Resumes once what it waits on is over: null the next frame, WaitForSeconds after that
        /// much game time, a WWW (done when it is made) the next frame, a Coroutine when it ends. Its object's destruction or
        /// deactivation stops it.</summary>
        internal void Resume()
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Time.frameCount <= waitFrame) return;
            if (waitOn is WaitForSeconds && Time.time < waitUntil) return;
            if (waitOn is Coroutine c && !c.done) return;
            MoveNext();
        }
    }

    /// <summary>The host's side of the engine: steps frames and resets the world.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;

        /// <summary>One frame: a pending scene load, pending Starts, Updates, coroutines, then destruction.</summary>
        public static void Step(float deltaTime)
        {
            if (pendingScene != null)
            {
                foreach (GameObject go in roots.ToArray()) if (!go.kept) Kill(go);
                string scene = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.Build(scene);
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (Coroutine c in coroutines.ToArray()) c.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (Object o in toDestroy.ToArray()) Kill(o);
            toDestroy.Clear();
        }

        /// <summary>Destroys every object, kept ones too, and restarts the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) Kill(go);
            coroutines.Clear();
            toDestroy.Clear();
            pendingScene = null;
            Time.time = 0;
            Time.frameCount = 0;
        }

        internal static void Activate(GameObject go, bool on, bool root)
        {
            if (!root && !go.active) return;
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) m.Activated(on);
            foreach (Transform t in go.transform) Activate(t.gameObject, on, false);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is called on a destroyed behaviour, unlike Unity, which calls
        /// both.
        /// </summary>
        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform) Kill(t.gameObject);
                foreach (Component c in go.components.ToArray()) Kill(c);
                Transform parent = go.transform.parent;
                if (parent is null) roots.Remove(go); else parent.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) behaviours.Remove(m);
            }
            o.destroyed = true;
        }
    }
}
