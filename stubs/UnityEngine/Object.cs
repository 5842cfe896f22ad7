// Stand-in for Unity's Object: identity, the "destroyed equals null" comparison, Instantiate (a deep copy with references remapped into the copy), Destroy, DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        internal readonly int instanceId;
        internal bool destroyed;
        private string objectName;

        public Object()
        {
            // Instance IDs here count up from 1 for every object, whereas Unity gives objects
            // created at runtime negative IDs.
            instanceId = ++nextInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName()
        {
            return objectName;
        }

        internal virtual void SetObjectName(string value)
        {
            objectName = value;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            if (destroyed)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o is null)
            {
                return false;
            }
            return Compare(this, o);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool Compare(Object x, Object y)
        {
            bool xNull = x is null;
            bool yNull = y is null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.destroyed;
            }
            if (xNull)
            {
                return y.destroyed;
            }
            return x.instanceId == y.instanceId;
        }

        public static bool operator ==(Object x, Object y)
        {
            return Compare(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !Compare(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !Compare(exists, null);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null)
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null)
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.EnumerateObjects(type, false))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T), false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T), includeInactive);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        // The array's element type is the asked type, so `as T[]` works on the result.
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>(Engine.EnumerateObjects(type, includeInactive));
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    // Copies a GameObject tree the way Instantiate does: objects, components and their fields;
    // references into the copied tree point into the copy, others are kept.
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> componentFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> plainFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> deepStructs = new Dictionary<Type, bool>();
        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component comp)
            {
                sourceRoot = comp.gameObject;
            }
            if (sourceRoot == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<MonoBehaviour> created = new List<MonoBehaviour>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copyRoot = CopyTree(sourceRoot, null, map, pairs, created);
            copyRoot.name = sourceRoot.name + "(Clone)";

            Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyComponentFields(pair.Key, pair.Value, map, visited);
            }

            Transform t = copyRoot.transform;
            if (parent != null)
            {
                t.AttachInitial(parent);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (worldPositionStays)
                {
                    t.position = sourceRoot.transform.position;
                    t.rotation = sourceRoot.transform.rotation;
                }
            }
            else
            {
                t.AttachInitial(null);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else
                {
                    t.localPosition = sourceRoot.transform.position;
                    t.localRotation = sourceRoot.transform.rotation;
                }
            }

            Engine.FinishCreation(created);

            if (original is GameObject)
            {
                return copyRoot;
            }
            return map[original];
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)CreateInstance(original.GetType());
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            map[original] = copy;
            Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (FieldInfo f in FieldsOf(original.GetType(), componentFields, true))
            {
                object v = CloneValue(f.GetValue(original), map, visited);
                if (v != Skip)
                {
                    f.SetValue(copy, v);
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform copyParent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, List<MonoBehaviour> created)
        {
            GameObject copy = new GameObject(source, source.transform is RectTransform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyValuesFrom(source.transform);
            if (copyParent != null)
            {
                copy.transform.AttachInitial(copyParent);
            }
            foreach (Component c in source.ComponentList)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = copy.CreateComponentForCopy(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).SetEnabledRaw(b.enabled);
                }
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                if (cc is MonoBehaviour mb)
                {
                    created.Add(mb);
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CopyTree(source.transform.GetChild(i).gameObject, copy.transform, map, pairs, created);
            }
            return copy;
        }

        private static void CopyComponentFields(Component source, Component copy, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType(), componentFields, true))
            {
                object v;
                try
                {
                    v = CloneValue(f.GetValue(source), map, visited);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Instantiate: field " + f.DeclaringType.Name + "." + f.Name + " not copied: " + e.Message);
                    continue;
                }
                if (v != Skip)
                {
                    f.SetValue(copy, v);
                }
            }
        }

        // Instance fields from the most derived type down to, not including, the engine's base types.
        private static FieldInfo[] FieldsOf(Type type, Dictionary<Type, FieldInfo[]> cache, bool stopAtEngineBase)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (stopAtEngineBase && IsEngineBase(t))
                {
                    break;
                }
                // Every instance field is taken, including private fields without SerializeField
                // and readonly fields, whereas Unity's Instantiate copies only serialized fields
                // and leaves the others with the values the new object is built with.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            cache[type] = fields;
            return fields;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> visited)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    return mapped;
                }
                return o;
            }
            if (value is Delegate)
            {
                return Skip;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            // Any struct is copied here, marked [Serializable] or not, whereas Unity serializes
            // custom struct fields only when the struct is marked [Serializable].
            if (type.IsValueType)
            {
                if (!NeedsDeepCopy(type))
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                foreach (FieldInfo f in FieldsOf(type, plainFields, false))
                {
                    object v = CloneValue(f.GetValue(boxed), map, visited);
                    if (v != Skip)
                    {
                        f.SetValue(boxed, v);
                    }
                }
                return boxed;
            }
            object done;
            // A plain object reached through several fields is copied once and stays shared in the
            // copy, whereas Unity's serializer copies plain serializable classes by value, so each
            // field gets its own copy.
            if (visited.TryGetValue(value, out done))
            {
                return done;
            }
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(elementType) || array.Rank != 1)
                {
                    return Skip;
                }
                Array copy = Array.CreateInstance(elementType, array.Length);
                visited[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CloneValue(array.GetValue(i), map, visited);
                    copy.SetValue(v == Skip ? null : v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                if (typeof(Delegate).IsAssignableFrom(elementType))
                {
                    return Skip;
                }
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                visited[value] = copy;
                foreach (object item in source)
                {
                    object v = CloneValue(item, map, visited);
                    copy.Add(v == Skip ? null : v);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = CreateInstance(type);
                visited[value] = copy;
                foreach (FieldInfo f in FieldsOf(type, plainFields, false))
                {
                    object v = CloneValue(f.GetValue(value), map, visited);
                    if (v != Skip)
                    {
                        f.SetValue(copy, v);
                    }
                }
                return copy;
            }
            // Not something the engine serializes: the copy keeps the value its own initializers gave it.
            return Skip;
        }

        private static bool NeedsDeepCopy(Type type)
        {
            bool needs;
            if (deepStructs.TryGetValue(type, out needs))
            {
                return needs;
            }
            deepStructs[type] = false;
            foreach (FieldInfo f in FieldsOf(type, plainFields, false))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal))
                {
                    continue;
                }
                if (!ft.IsValueType || NeedsDeepCopy(ft))
                {
                    needs = true;
                    break;
                }
            }
            deepStructs[type] = needs;
            return needs;
        }

        private static object CreateInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
