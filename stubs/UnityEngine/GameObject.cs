// Stand-in for Unity's GameObject: name, tag, active state, the component list, and GameObject.Find over the loaded scenes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private string goName;
        private bool active = true;
        private Transform transformComponent;
        private readonly List<Component> components = new List<Component>();

        // The scene of a root object; children belong to their root's scene.
        internal SceneManagement.SceneData sceneData;

        private string tagName = "Untagged";

        /// <summary>
        /// A plain field here, with no range check; Unity limits layer to 0 through 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer;

        public string tag
        {
            get { return tagName; }
            // Any string is accepted here; Unity throws for a tag not defined in the Tag Manager.
            set { tagName = value; }
        }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            goName = name;
            transformComponent = Component.Create<Transform>(this);
            components.Add(transformComponent);
            transformComponent.AttachInitial(null);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // An unattached copy for Instantiate: same name, tag, layer and active flag.
        internal GameObject(GameObject source, bool rect)
        {
            goName = source.goName;
            tagName = source.tagName;
            layer = source.layer;
            active = source.active;
            transformComponent = rect ? (Transform)Component.Create<RectTransform>(this) : Component.Create<Transform>(this);
            components.Add(transformComponent);
        }

        internal override string GetObjectName()
        {
            return goName;
        }

        internal override void SetObjectName(string value)
        {
            goName = value;
        }

        internal List<Component> ComponentList
        {
            get { return components; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(transformComponent.root.gameObject.sceneData); }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active)
                {
                    return false;
                }
                Transform p = transformComponent.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                // A destroyed object returns silently here, where Unity throws a
                // MissingReferenceException.
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                Engine.ActiveChanged(this, now);
            }
        }

        public bool CompareTag(string tag)
        {
            // Comparing with an undefined tag gives false here without an error, unlike Unity,
            // which reports that the tag is not defined.
            return this.tag == tag;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
                {
                    ReplaceTransform();
                }
                return transformComponent;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && needed != componentType && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            // This stub has no DisallowMultipleComponent check, whereas Unity refuses a second
            // component of a type carrying that attribute.
            Component c = Component.Create(componentType, this);
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.ComponentAdded(b);
            }
            return c;
        }

        // Used by Instantiate: the component is made, its lifecycle waits until the copy is complete.
        internal Component CreateComponentForCopy(Type componentType)
        {
            Component c = Component.Create(componentType, this);
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.Register(b, true);
            }
            return c;
        }

        // A UI object's Transform becomes a RectTransform, keeping its place and values.
        private void ReplaceTransform()
        {
            Transform old = transformComponent;
            RectTransform rt = Component.Create<RectTransform>(this);
            rt.CopyValuesFrom(old);
            rt.TakePlaceOf(old);
            transformComponent = rt;
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type || t.FullName == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive, true);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive, false);
        }

        private T[] GetComponentsInChildren<T>(bool includeInactive, bool firstOnly)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, firstOnly, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            Transform tr = go.transform;
            for (int i = 0; i < tr.childCount; i++)
            {
                CollectInChildren(tr.GetChild(i).gameObject, includeInactive, firstOnly, list);
                if (firstOnly && list.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // ---- Find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in Engine.EnumerateActiveGameObjects())
                {
                    if (go.goName == name)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject go in Engine.EnumerateActiveGameObjects())
            {
                if (go.goName != parts[0] || (fromRoot && go.transform.parent != null))
                {
                    continue;
                }
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    for (int c = 0; c < t.childCount; c++)
                    {
                        Transform child = t.GetChild(c);
                        if (child.name == parts[i] && child.gameObject.activeSelf)
                        {
                            next = child;
                            break;
                        }
                    }
                    t = next;
                }
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
