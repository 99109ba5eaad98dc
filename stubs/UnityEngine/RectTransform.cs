// Stand-in for UnityEngine.RectTransform (the Unity engine is not on these machines): a UI element's transform with
// anchors, pivot and size; its rect follows from sizeDelta and pivot (anchors are taken as a point, as the views
// here use them).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            RectTransform rectSource = source as RectTransform;
            if (rectSource == null)
                return;
            anchorMin = rectSource.anchorMin;
            anchorMax = rectSource.anchorMax;
            pivot = rectSource.pivot;
            sizeDelta = rectSource.sizeDelta;
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
