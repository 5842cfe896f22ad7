// Stand-in for Unity's Component: the link to its GameObject and the GetComponent family that forwards to it.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        // Set while the engine makes a component, so that a component made with `new` stays unattached.
        [ThreadStatic]
        private static GameObject pendingOwner;
        [ThreadStatic]
        private static Type pendingType;

        private GameObject owner;

        public Component()
        {
            if (pendingOwner != null && pendingType == GetType())
            {
                owner = pendingOwner;
                pendingOwner = null;
                pendingType = null;
            }
            else
            {
                // Unity allows only AddComponent: such an object has no engine side and compares equal to null.
                destroyed = true;
                if (this is MonoBehaviour)
                {
                    Debug.LogWarning("You are trying to create a MonoBehaviour using the 'new' keyword. This is not allowed. MonoBehaviours can only be added using AddComponent().");
                }
            }
        }

        internal static T Create<T>(GameObject owner) where T : Component
        {
            return (T)Create(typeof(T), owner);
        }

        internal static Component Create(Type type, GameObject owner)
        {
            GameObject savedOwner = pendingOwner;
            Type savedType = pendingType;
            pendingOwner = owner;
            pendingType = type;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                pendingOwner = savedOwner;
                pendingType = savedType;
            }
        }

        internal override string GetObjectName()
        {
            return owner != null ? owner.name : null;
        }

        internal override void SetObjectName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner != null ? owner.transform : null; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return owner.GetComponents(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return owner.GetComponentInParent<T>(includeInactive);
        }
    }
}
