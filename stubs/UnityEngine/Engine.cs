// Stand-in for the Unity engine (UnityEngine.dll): only the members that the project's scripts
// and its start (Escenas/) use, each doing what a script expects of Unity. This file holds the
// object model: Object, GameObject, Component, Transform, MonoBehaviour and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        /// <summary>Clones the whole hierarchy with its components and their serialized fields.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            Player.AddRoot(clone);
            Cloner.CopyFields(map);
            Player.AwakeTree(clone);
            return (T)map[original];
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Player.pendingDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isPrefab;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, whereas Unity gives a plain
            // GameObject a Transform and gives a RectTransform only to UI objects.
            transform = new RectTransform();
            transform.owner = this;
            components.Add(transform);
            Player.AddRoot(this);
        }

        /// <summary>An object outside every scene: a prefab, or a clone not yet placed.</summary>
        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            transform = new RectTransform();
            transform.owner = this;
            components.Add(transform);
        }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null ? !isPrefab && Player.IsRoot(this) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating only clears the flag here; Unity also sends OnDisable to the object's
            // enabled behaviours, and sends OnEnable when the object comes back.
            if (active == value) return;
            active = value;
            if (value) Player.AwakeTree(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.owner = this;
            components.Add(c);
            if (!Player.building && activeInHierarchy) Player.Awake(c);
            return c;
        }

        /// <summary>The first active object of the active scene with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in Player.Roots())
            {
                var found = FindIn(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (var child in go.transform.children)
            {
                var found = FindIn(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>
        /// worldPositionStays is ignored here and nothing is moved, whereas Unity, when it is true,
        /// adjusts the local position so that the world position stays the same.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Player.RemoveRoot(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else Player.AddRoot(gameObject);
            if (!Player.building && gameObject.activeInHierarchy) Player.AwakeTree(gameObject);
        }

        public int GetSiblingIndex() => parentTransform == null ? Player.Roots().IndexOf(gameObject) : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, whereas Unity reorders the scene's root
            // objects.
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] public Vector2 sizeDelta;
        [SerializeField] public Vector2 anchoredPosition;

        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so setting it calls nothing; in Unity, changing enabled on a
        /// MonoBehaviour calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Player.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        DateTime resumeAt;
        object waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Runs the routine until its next yield that has to wait.</summary>
        internal void Step()
        {
            if (done) return;
            if (owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (DateTime.Now < resumeAt) return;
            if (waitingFor is AsyncOperation op && !op.isDone) return;
            if (waitingFor is Coroutine inner && !inner.done) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Debug.LogException(e); return; }
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                // The wait is measured in wall-clock time here, whereas Unity's WaitForSeconds
                // counts scaled game time, so time scaling has no effect in this stub.
                if (current is WaitForSeconds wait) { resumeAt = DateTime.Now.AddSeconds(wait.seconds); return; }
                if (current is AsyncOperation || current is Coroutine) { waitingFor = current; Step(); return; }
                return;
            }
            done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    /// <summary>Copies a hierarchy the way Instantiate does: serialized fields only, references
    /// inside the copied hierarchy pointing at their copies.</summary>
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false) { active = source.active };
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component)) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly;
                        if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
            }
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is UnityEventBase e) return e.CloneFor(map);
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
