// Stands in for the Unity engine (UnityEngine): Object with Unity's null, GameObject, Component,
// Behaviour, MonoBehaviour, and the small helpers around them (Debug, LayerMask, attributes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each Object's name and its destroyed state, so that a destroyed Object compares equal
    /// to null. A GameObject owns the list of components attached to it and registers itself with
    /// Engine when built. Instantiate and Destroy go through Engine, and a clone takes its
    /// component state through CopyFrom.
    /// </summary>
    public class Object
    {
        string objectName = "";
        // doomed is set by Destroy, destroyed at the end of that frame; the C# data stays readable.
        internal bool doomed, destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == other as Object;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            base.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && ((object)p == null || p.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Only the flag changes here, whereas Unity also runs OnEnable or OnDisable on the
        /// object's scripts when its state changes.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component
        {
            // TextMesh requires a MeshRenderer, which Unity adds first.
            if (typeof(TextMesh).IsAssignableFrom(typeof(T)) && GetComponent<MeshRenderer>() == null)
                AddComponent<MeshRenderer>();
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        // Matches subclasses; null when there is none.
        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return null;
        }

        /// <summary>
        /// A name that no component answers is silently skipped, whereas Unity's default options
        /// log a "has no receiver" error. Only MonoBehaviours and parameterless methods are
        /// searched.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 0);
                if (m != null) Engine.Call(m, c);
            }
        }

        /// <summary>
        /// Every type gets a MeshCollider and no MeshFilter, whereas Unity gives a Sphere a
        /// SphereCollider and adds a MeshFilter to each primitive.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().flat = type == PrimitiveType.Quad;
            go.AddComponent<MeshCollider>();
            return go;
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

        // Copies this component's state from src when a hierarchy is cloned; remap points references
        // into the cloned hierarchy at their clones.
        internal virtual void CopyFrom(Component src, Func<object, object> remap) { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            enabled = ((Behaviour)src).enabled;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

        // Runs the named IEnumerator method up to its first yield, then steps it once a frame.
        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 1) ?? Engine.FindMethod(GetType(), methodName, 0);
            if (m == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            if (Engine.Call(m, this, args) is IEnumerator routine) Engine.StartRoutine(this, routine);
        }

        // Every public instance field is copied; Objects inside the cloned hierarchy and the elements of
        // lists and arrays are remapped to their clones.
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            if (!copiedFields.TryGetValue(GetType(), out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                // Unity's Instantiate copies serialized fields, including private fields marked
                // SerializeField, and skips public fields marked NonSerialized. Here exactly the
                // public, non-readonly fields are copied.
                foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (!f.IsInitOnly) list.Add(f);
                fields = list.ToArray();
                copiedFields[GetType()] = fields;
            }
            foreach (FieldInfo f in fields) f.SetValue(this, CopyValue(f.GetValue(src), remap));
        }

        static object CopyValue(object value, Func<object, object> remap)
        {
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(remap(array.GetValue(i)), i);
                return copy;
            }
            Type t = value == null ? null : value.GetType();
            if (t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) copy.Add(remap(e));
                return copy;
            }
            return remap(value);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public enum PrimitiveType
    {
        Sphere = 0,
        Quad = 5
    }

    public struct LayerMask
    {
        // Unity's built-in layers, plus the project's own "GUI" layer in the first user slot.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "GUI", 8 }
        };

        public static int NameToLayer(string layerName)
        {
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }

        /// <summary>
        /// Goes to the console as a plain Log line, not as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }
}
