// Stand-in for Unity's RectTransform: anchors, pivot, anchored position and size as plain stored values; offsetMin/offsetMax derived from them.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 anchored = new Vector2(0f, 0f);
        private Vector2 size = new Vector2(100f, 100f);
        private Vector2 minAnchor = new Vector2(0.5f, 0.5f);
        private Vector2 maxAnchor = new Vector2(0.5f, 0.5f);
        private Vector2 pivotPoint = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return anchored; }
            // Setting it only stores the value in this stub; in Unity it also moves the
            // transform's localPosition.
            set { anchored = value; }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 anchorMin
        {
            get { return minAnchor; }
            set { minAnchor = value; }
        }

        public Vector2 anchorMax
        {
            get { return maxAnchor; }
            set { maxAnchor = value; }
        }

        public Vector2 pivot
        {
            get { return pivotPoint; }
            set { pivotPoint = value; }
        }

        // The lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get
            {
                return new Vector2(anchored.x - size.x * pivotPoint.x, anchored.y - size.y * pivotPoint.y);
            }
            set
            {
                Vector2 current = offsetMin;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                size = new Vector2(size.x - dx, size.y - dy);
                anchored = new Vector2(anchored.x + dx * (1f - pivotPoint.x), anchored.y + dy * (1f - pivotPoint.y));
            }
        }

        // The upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get
            {
                return new Vector2(anchored.x + size.x * (1f - pivotPoint.x), anchored.y + size.y * (1f - pivotPoint.y));
            }
            set
            {
                Vector2 current = offsetMax;
                float dx = value.x - current.x;
                float dy = value.y - current.y;
                size = new Vector2(size.x + dx, size.y + dy);
                anchored = new Vector2(anchored.x + dx * pivotPoint.x, anchored.y + dy * pivotPoint.y);
            }
        }

        internal override void CopyValuesFrom(Transform source)
        {
            base.CopyValuesFrom(source);
            RectTransform rt = source as RectTransform;
            if (!(rt is null))
            {
                anchored = rt.anchored;
                size = rt.size;
                minAnchor = rt.minAnchor;
                maxAnchor = rt.maxAnchor;
                pivotPoint = rt.pivotPoint;
            }
        }
    }
}
