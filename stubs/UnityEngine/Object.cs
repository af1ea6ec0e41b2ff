// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): no rendering, no physics. The engine's messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy, OnLevelWasLoaded) are called by reflection, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object does not compare equal to null here, unlike in Unity, whose == and bool
    /// conversion treat it as null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            // Fields that point into the original's hierarchy point at the copies.
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(c) as Object;
                        if (value != null && map.ContainsKey(value))
                        {
                            f.SetValue(c, map[value]);
                        }
                    }
                }
            }
            copy.RefreshTree();
            return (T)map[original];
        }

        /// <summary>
        /// Destruction and its OnDisable and OnDestroy messages happen at once here; Unity waits
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject)
            {
                ((GameObject)obj).DestroyTree();
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.Remove();
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            return FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return GameObject.all.ToArray()
                .Where(go => !go.destroyed && (includeInactive || go.activeInHierarchy))
                .SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public override string ToString()
        {
            // This stub gives only the name; Unity appends the type in parentheses.
            return name;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            all.Add(this);
            // Every object gets a RectTransform here; in Unity a new GameObject has a plain
            // Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                RefreshTree();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        internal IEnumerable<GameObject> Children
        {
            get { return transform.children.Select(t => t.gameObject).ToArray(); }
        }

        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray())
            {
                c.Refresh();
            }
            foreach (GameObject child in Children)
            {
                child.RefreshTree();
            }
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => c != transform))
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (GameObject child in Children)
            {
                child.CloneTree(map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            foreach (GameObject child in Children)
            {
                child.DestroyTree();
            }
            destroyed = true;
            foreach (Component c in components.ToArray())
            {
                c.Remove();
            }
            if (transform.parent != null)
            {
                transform.parent.children.Remove(transform);
            }
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            // Every field is copied here, including private unserialized ones; Unity copies only
            // serialized fields and leaves the rest at their defaults.
            Component c = (Component)MemberwiseClone();
            c.awoken = c.enabledNow = c.started = false;
            return c;
        }

        /// <summary>
        /// Awake on the first time the object is active, then OnEnable or OnDisable as that changes.
        /// </summary>
        internal void Refresh()
        {
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (active && !enabledNow)
            {
                enabledNow = true;
                Send("OnEnable");
            }
            else if (!active && enabledNow)
            {
                enabledNow = false;
                Send("OnDisable");
            }
        }

        internal void Remove()
        {
            destroyed = true;
            Refresh();
            if (awoken)
            {
                Send("OnDestroy");
            }
        }

        internal void Send(string message, params object[] args)
        {
            string key = GetType().FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, args.Take(method.GetParameters().Length).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// worldPositionStays is ignored here and localScale is left as it is; in Unity, true
        /// adjusts localScale so that the world scale stays the same.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parent != null)
            {
                this.parent.children.Remove(this);
            }
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            gameObject.RefreshTree();
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return GameLoop.StartCoroutine(routine, this);
        }
    }
}
