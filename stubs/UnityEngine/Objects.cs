// Stand-in for UnityEngine's object model: Object (a destroyed object compares equal to null),
// GameObject, Component, Behaviour, MonoBehaviour and Transform, as far as the game's scripts use
// them. Awake runs when a component first stands in an active hierarchy; the rest of the life
// cycle is run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            // Only a GameObject can be copied in this stub, and anything else throws; Unity also
            // instantiates a Component, copying the whole object it sits on, and other kinds of
            // Object.
            if (go == null) throw new ArgumentException("only GameObjects are instantiated here");
            GameObject copy = go.Clone(new Dictionary<object, object>());
            copy.name = go.name + "(Clone)";
            PlayerLoop.AddRoot(copy);
            copy.AwakeTree();
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, and no OnDisable or OnDestroy is called;
            // Unity delays Destroy until after the current frame's Update and sends those
            // messages.
            if (obj == null) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                go.transform.Detach();
                go.MarkDestroyed();
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        public static void DestroyImmediate(Object obj) { Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isPrefab;
        public Transform transform { get; private set; }

        /// <summary>A new object at the root of the running scene.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives a plain Transform to
            // objects that are not UI.
            transform = new RectTransform();
            Attach(transform);
            if (inScene) PlayerLoop.AddRoot(this);
        }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelf_ || destroyed) return false;
                Transform p = transform.parent;
                return (object)p == null ? !isPrefab : p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Only Awake runs when an object turns active here; Unity also sends OnEnable, and
        /// OnDisable when it turns inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf_ = value;
            if (value) AwakeTree();
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T) return c as T;
            return null;
        }

        internal IEnumerable<T> GetComponents<T>() where T : class
        {
            foreach (Component c in components.ToArray()) if (c is T) yield return c as T;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (activeInHierarchy) c.RunAwake();
            return c;
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>Active objects only, by name, or by a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in PlayerLoop.Roots())
            {
                GameObject found = root.FindActive(name);
                if (found != null) return found;
            }
            return null;
        }

        GameObject FindActive(string n)
        {
            if (!activeInHierarchy) return null;
            if (name == n) return this;
            foreach (Transform c in transform)
            {
                GameObject g = c.gameObject.FindActive(n);
                if (g != null) return g;
            }
            return null;
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.RunAwake();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }

        /// <summary>Copies the hierarchy; references into it are pointed at the copies.</summary>
        internal GameObject Clone(Dictionary<object, object> map)
        {
            GameObject copy = Copy(map);
            foreach (Component c in copy.AllComponents()) c.Remap(map);
            return copy;
        }

        GameObject Copy(Dictionary<object, object> map)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            map[this] = copy;
            copy.isPrefab = false;
            copy.components = new List<Component>();
            foreach (Component c in components)
            {
                Component cc = c.CloneFor(copy);
                map[c] = cc;
                copy.components.Add(cc);
                if (c == transform) copy.transform = (Transform)cc;
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent_ = null;
            foreach (Transform child in transform.children)
            {
                GameObject cc = child.gameObject.Copy(map);
                cc.transform.parent_ = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        internal IEnumerable<Component> AllComponents()
        {
            foreach (Component c in components.ToArray()) yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.AllComponents()) yield return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool awoken, started;

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        /// <summary>Unity 4's shortcut to the object's Renderer.</summary>
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        internal void RunAwake()
        {
            if (awoken || destroyed) return;
            awoken = true;
            PlayerLoop.Call(this, "Awake");
        }

        internal Component CloneFor(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.awoken = c.started = false;
            c.OnCloned();
            return c;
        }

        /// <summary>Resets what a copy must not share with its original.</summary>
        internal virtual void OnCloned() { }

        internal void Remap(Dictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Object && map.ContainsKey(v)) f.SetValue(this, map[v]);
                    else if (v is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array a = (Array)((Array)v).Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) != null && map.ContainsKey(a.GetValue(i))) a.SetValue(map[a.GetValue(i)], i);
                        f.SetValue(this, a);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it sends no OnEnable or OnDisable, as Unity's
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        /// <summary>Keeps the world position, as Unity does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Detach();
            if ((object)p == null) PlayerLoop.AddRoot(gameObject);
            else { parent_ = p; p.children.Add(this); }
            // Only the world position is kept here; Unity's SetParent also keeps world rotation
            // and scale.
            position = world;
            gameObject.AwakeTree();
        }

        internal void Detach()
        {
            if ((object)parent_ != null) parent_.children.Remove(this);
            else PlayerLoop.RemoveRoot(gameObject);
            parent_ = null;
        }

        public Vector3 position
        {
            get { return (object)parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = (object)parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return (object)parent_ == null ? v : parent_.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = ((object)parent_ == null ? p : parent_.InverseTransformPoint(p)) - localPosition;
            v = Quaternion.Inverse(localRotation) * v;
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect { get { return new Rect(sizeDelta.x, sizeDelta.y); } }
    }
}
