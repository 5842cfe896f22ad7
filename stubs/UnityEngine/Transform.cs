// Stand-in for Unity's Transform: parent and ordered children, paths, and position, rotation and scale as plain stored values (a world position adds the local ones, each scaled by its parents' scales; rotations are not applied).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();
        private Vector3 localPos = new Vector3(0f, 0f, 0f);
        private Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 localScl = new Vector3(1f, 1f, 1f);

        // ---- values ----

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPos); }
            set { localPos = parentTransform == null ? value : Unscale(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        private static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Conjugate(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World)
            {
                position = position + translation;
            }
            else
            {
                position = position + rotation * translation;
            }
        }

        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.x != 0f || dir.y != 0f || dir.z != 0f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        private static Quaternion Conjugate(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        internal virtual void CopyValuesFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (destroyed)
            {
                return;
            }
            if (!(p is null) && p.destroyed)
            {
                Debug.LogError("SetParent: the new parent of '" + name + "' has been destroyed.");
                return;
            }
            if (p == parentTransform)
            {
                return;
            }
            for (Transform x = p; x != null; x = x.parentTransform)
            {
                if (x == this)
                {
                    Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            SceneManagement.SceneData scene = root.gameObject.sceneData;

            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(go);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                SceneManagement.SceneManager.AddRoot(go, scene);
            }
            // Only world position and rotation are kept here, while localScale stays as it was;
            // Unity, when worldPositionStays is true, also changes the local scale so that the
            // world scale stays the same.
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Engine.ActiveChanged(go, nowActive);
            }
        }

        // A new object's first place: under p, or a root of the scene being loaded (else the active scene).
        internal void AttachInitial(Transform p)
        {
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                SceneManagement.SceneManager.AddRoot(gameObject, null);
            }
        }

        // Takes the place of another transform of the same object (a Transform turned RectTransform).
        internal void TakePlaceOf(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            children = old.children;
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
            old.children = new List<Transform>();
        }

        // Removes a destroyed object from its parent or scene.
        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(gameObject);
            }
        }

        internal List<Transform> ChildList
        {
            get { return children; }
        }

        private IList Siblings()
        {
            if (parentTransform != null)
            {
                return parentTransform.children;
            }
            SceneManagement.SceneData scene = gameObject.sceneData;
            return scene != null ? scene.roots : null;
        }

        private object SiblingItem()
        {
            return parentTransform != null ? (object)this : gameObject;
        }

        public int GetSiblingIndex()
        {
            IList list = Siblings();
            return list == null ? 0 : list.IndexOf(SiblingItem());
        }

        public void SetSiblingIndex(int index)
        {
            IList list = Siblings();
            if (list == null)
            {
                return;
            }
            object item = SiblingItem();
            list.Remove(item);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, item);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return new ChildEnumerator(this);
        }

        // Walks the children by index as they are at each step.
        private sealed class ChildEnumerator : IEnumerator
        {
            private readonly Transform outer;
            private int index = -1;

            internal ChildEnumerator(Transform outer)
            {
                this.outer = outer;
            }

            public object Current
            {
                get { return outer.GetChild(index); }
            }

            public bool MoveNext()
            {
                index++;
                return index < outer.childCount;
            }

            public void Reset()
            {
                index = -1;
            }
        }
    }
}
