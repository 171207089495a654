// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot, sizeDelta and anchoredPosition
// are stored; rect, offsets and the local position follow from them and the parent's rect.
// A GameObject has a RectTransform when made with typeof(RectTransform), when a component that
// [RequireComponent(typeof(RectTransform))] is added, when its prefab data asks for one, or when it is a
// placeholder child of a RectTransform (see Placeholders.cs).
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 _pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);
        internal Vector2 _anchoredPosition;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        // Rect in local space: the parent's size spanned by the anchors plus sizeDelta, placed by the pivot.
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentSize(), _anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                var offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                var offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        Vector2 ParentSize()
        {
            var p = _parent as RectTransform;
            return p != null ? p.rect.size : Vector2.zero;
        }

        // The point in the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            var p = _parent as RectTransform;
            if (p == null) return Vector2.zero;
            var r = p.rect;
            var a = new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }

        internal override Vector3 GetLocalPosition()
        {
            var xy = AnchorReference() + _anchoredPosition;
            return new Vector3(xy.x, xy.y, _localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            _anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            _localPosition = new Vector3(0f, 0f, value.z);
        }

        // Copies the layout values of another RectTransform (Instantiate).
        internal void CopyLayout(RectTransform from)
        {
            _anchorMin = from._anchorMin;
            _anchorMax = from._anchorMax;
            _pivot = from._pivot;
            _sizeDelta = from._sizeDelta;
            _anchoredPosition = from._anchoredPosition;
        }
    }
}
