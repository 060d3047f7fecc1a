// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour with their messages, Instantiate, Destroy and the serializer's field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The two bounds are thrown away here, unlike Unity, whose RangeAttribute keeps them in its
    /// min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    /// <summary>
    /// The required type is thrown away, so AddComponent never adds it. Unity, by contrast, adds
    /// the required component along with the one that asks for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// The brackets hold the short type name, as in "Player (Camera)". Unity puts the
        /// namespace-qualified type name there instead.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o) { if (!Dead(o)) Host.DeferDestroy(o, 0); }
        public static void Destroy(Object o, float t) { if (!Dead(o)) Host.DeferDestroy(o, t); }
        public static void DestroyImmediate(Object o) { if (!Dead(o)) Host.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // A component or child object quietly marks its root object here. Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var c = Cloner.Clone(original, null, false);
            var t = (c as GameObject)?.transform ?? (c as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return (T)c;
        }
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => Host.AllComponents(false).FirstOrDefault(c => t.IsInstanceOfType(c) || (t == typeof(GameObject)));
        public static T[] FindObjectsOfType<T>() where T : Object => Host.AllComponents(false).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroy;
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when a tag is set that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; transform = new Transform(); Attach(transform); Host.Register(this); }
        public GameObject(string name, params Type[] types) : this(name) { foreach (var t in types) AddComponent(t); }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (was != now) Host.HierarchyActiveChanged(this, now);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            Component c;
            if (t == typeof(RectTransform) || t.IsSubclassOf(typeof(Transform)))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                transform.MoveStateTo(rt);
                components.Remove(transform);
                components.Insert(0, rt);
                rt.gameObject = this;
                transform = rt;
                return rt;
            }
            // A UI graphic requires a RectTransform, which the engine adds with it.
            if (typeof(UI.Graphic).IsAssignableFrom(t)) AddComponent(typeof(RectTransform));
            c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Serializer.ApplyDefaults(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
        /// <summary>
        /// Messages.Send does not check whether the object is active, so scripts on an inactive
        /// object still get the message. Unity does not send messages to inactive objects.
        /// </summary>
        public void SendMessage(string m, object v, SendMessageOptions o)
        {
            if (!Messages.Send(this, m, v) && o == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + m + " has no receiver!");
        }
        public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = transform; t != null; t = t.parent) any |= Messages.Send(t.gameObject, m, v);
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
        }
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var t in transform.SelfAndDescendants()) if (t.gameObject.activeInHierarchy) any |= Messages.Send(t.gameObject, m, v);
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + m + " has no receiver!");
        }

        /// <summary>The first active object with this name, or the object at this path ("a/b").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Host.Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Host.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string t) => gameObject.GetComponent(t);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(m, v, o);
        public void SendMessageUpwards(string m, SendMessageOptions o) => gameObject.SendMessageUpwards(m, null, o);
        public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(m, v, o);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!destroyed && gameObject != null && gameObject.activeInHierarchy) Host.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal object waiting;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator r) { this.owner = owner; routine = r; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until = float.NaN;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int order;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator r) => Host.StopCoroutines(this, c => c.routine == r);
        public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

        public void InvokeRepeating(string method, float time, float repeatRate) => Host.AddInvoke(this, method, time, repeatRate);
    }

    /// <summary>Finds and calls a script's message methods (public or not) by name, as the engine does.</summary>
    internal static class Messages
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && (args < 0 || x.GetParameters().Length == args));
            cache[key] = m;
            return m;
        }

        /// <summary>Calls the method on the script; a method with a parameter gets the value, one without gets none.</summary>
        internal static bool Call(object target, string name, object value, bool withValue)
        {
            var m = Find(target.GetType(), name, -1);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] a = ps.Length == 0 ? null : new[] { withValue || value != null ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            Host.Guard(() =>
            {
                var r = m.Invoke(target, a);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }, target);
            return true;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Find(mb.GetType(), name, -1) != null)
                { Call(mb, name, value, value != null); any = true; }
            return any;
        }
    }

    /// <summary>What the engine's serializer gives a new component's fields: new instances for UnityEvents and
    /// [Serializable] classes, "" for strings, empty arrays and lists.</summary>
    internal static class Serializer
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (var tt = t; tt != null && tt != typeof(MonoBehaviour) && tt != typeof(Component); tt = tt.BaseType)
                foreach (var f in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<NonSerializedAttribute>() == null)
                        yield return f;
        }

        internal static void ApplyDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface) continue;
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) || (ft.IsClass && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null))
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
        }
    }

    /// <summary>Instantiate: deep-copies a hierarchy with its component fields, pointing references inside the
    /// copy at the copy.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An Object that is neither a GameObject nor a Component is copied field by field.
                // Lists and class instances it holds stay shared with the original, whereas Unity
                // gives the copy its own serialized data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Host.BeginDefer();
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                foreach (var kv in map)
                    if (kv.Key is MonoBehaviour) RemapFields(kv.Value, kv.Key.GetType(), map);
                root.name = srcGo.name + "(Clone)";
                if (parent != null)
                {
                    if (worldStays) root.transform.SetParent(parent, true);
                    else
                    {
                        var p = root.transform.localPosition; var r = root.transform.localRotation; var s = root.transform.localScale;
                        root.transform.SetParent(parent, false);
                        root.transform.localPosition = p; root.transform.localRotation = r; root.transform.localScale = s;
                    }
                }
            }
            finally { Host.EndDefer(); }
            return original is Component oc ? map[oc] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform t)
                {
                    if (t is RectTransform) go.AddComponent<RectTransform>();
                    nc = go.transform;
                    t.CopyLocalTo(go.transform);
                }
                else
                {
                    // Every field is copied here, serialized or not. Lists and class instances
                    // stay shared with the original, except the ones that RemapFields replaces.
                    // Unity copies only serialized fields and gives the copy its own copies of
                    // them.
                    nc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                    nc.gameObject = go; nc.destroyed = false;
                    if (nc is MonoBehaviour m) { m.awoken = false; m.started = false; }
                    if (nc is IClonedComponent cc) cc.OnCloned();
                    go.components.Add(nc);
                    Host.ComponentAdded(nc);
                }
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void RemapFields(Object target, Type t, Dictionary<Object, Object> map)
        {
            for (var tt = t; tt != null && tt != typeof(MonoBehaviour); tt = tt.BaseType)
                foreach (var f in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(target);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(target, n); }
                    else if (v is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
                        f.SetValue(target, na);
                    }
                    else if (v is IList l && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var nl = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(target, nl);
                    }
                    else if (v is Events.UnityEventBase ev) f.SetValue(target, ev.CloneFor(map));
                }
        }
    }

    /// <summary>A component stand-in whose state needs its own copy when the object is instantiated.</summary>
    internal interface IClonedComponent { void OnCloned(); }
}
