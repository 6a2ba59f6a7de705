// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_dontDestroyOnLoad;
        internal bool m_isAsset;
        private bool m_activeSelf = true;

        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string as a tag. Unity rejects a tag that is not defined in the
        /// Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            m_components.Add(transform);
            EngineHost.Register(this);
            foreach (var t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed)
                {
                    return false;
                }
                var p = transform.parent;
                if (p == null)
                {
                    return m_activeSelf && !m_isAsset;
                }
                return m_activeSelf && p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            m_activeSelf = value;
            if (value)
            {
                EngineHost.Activate(Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).ToList());
            }
            else
            {
                foreach (var g in before)
                {
                    foreach (var c in g.m_components.ToList())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            mb.Deactivate();
                            mb.StopAllCoroutines();
                        }
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.m_children.ToList())
            {
                foreach (var g in child.gameObject.Subtree())
                {
                    yield return g;
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rt = new RectTransform();
                    rt.gameObject = this;
                    rt.CopyFrom(transform);
                    m_components[0] = rt;
                    transform = rt;
                }
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            EngineHost.Activate(new List<Component> { c });
            return c;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // This stub checks every ancestor whether or not it is active. Unity's no-argument
            // GetComponentInParent skips inactive objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_components.ToList())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    mb.Invoke(methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // This stub matches whole names only. Unity reads a name containing '/' as a hierarchy
            // path.
            return EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // In this stub, a tag that is not defined gives null, like any tag with no match.
            // Unity throws instead.
            return EngineHost.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }
}
