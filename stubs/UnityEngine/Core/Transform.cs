// Stands in for the Unity engine: Transform and RectTransform (hierarchy, local and world placement).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
            set { localPos = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies the local scales component by component, so a rotated parent's scale is not
        /// carried onto other axes; Unity derives lossyScale from the whole world matrix, so the
        /// two agree only when no rotation mixes the axes.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentRef != null)
                    t = t.parentRef;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if (_parent == parentRef)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scl = lossyScale;
            if (parentRef != null)
                parentRef.children.Remove(this);
            parentRef = _parent;
            if (_parent != null)
                _parent.children.Add(this);
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            EngineHost.Refresh(owner);
        }

        public Transform GetChild(int _index)
        {
            return children[_index];
        }

        public int GetSiblingIndex()
        {
            // A root always reports index 0 in this stub, and SetSiblingIndex leaves a root where
            // it is, whereas Unity orders root objects within their scene and lets both calls read
            // and change that order.
            return parentRef == null ? 0 : parentRef.children.IndexOf(this);
        }

        public void SetSiblingIndex(int _index)
        {
            if (parentRef == null)
                return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(Mathf.Clamp(_index, 0, parentRef.children.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string _name)
        {
            Transform t = this;
            foreach (string part in _name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string _name)
        {
            return Find(_name);
        }

        public bool IsChildOf(Transform _parent)
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                if (t == _parent)
                    return true;
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 _point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, _point);
            return parentRef == null ? p : parentRef.TransformPoint(p);
        }

        public Vector3 TransformPoint(float _x, float _y, float _z)
        {
            return TransformPoint(new Vector3(_x, _y, _z));
        }

        public Vector3 InverseTransformPoint(Vector3 _point)
        {
            Vector3 p = parentRef == null ? _point : parentRef.InverseTransformPoint(_point);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        public Vector3 TransformDirection(Vector3 _direction)
        {
            return rotation * _direction;
        }

        public Vector3 InverseTransformDirection(Vector3 _direction)
        {
            return Quaternion.Inverse(rotation) * _direction;
        }

        public Vector3 InverseTransformVector(Vector3 _vector)
        {
            Vector3 v = Quaternion.Inverse(rotation) * _vector;
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void LookAt(Vector3 _worldPosition)
        {
            Vector3 dir = _worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f)
                rotation = Quaternion.LookRotation(dir);
        }

        public void LookAt(Transform _target)
        {
            LookAt(_target.position);
        }

        public void Translate(Vector3 _translation)
        {
            Translate(_translation, Space.Self);
        }

        public void Translate(Vector3 _translation, Space _relativeTo)
        {
            position += _relativeTo == Space.World ? _translation : TransformDirection(_translation);
        }

        public void Rotate(Vector3 _eulers)
        {
            Rotate(_eulers, Space.Self);
        }

        public void Rotate(Vector3 _eulers, Space _relativeTo)
        {
            Quaternion q = Quaternion.Euler(_eulers);
            if (_relativeTo == Space.Self)
                localRot = localRot * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(Vector3 _axis, float _angle, Space _relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, _axis);
            if (_relativeTo == Space.Self)
                localRot = localRot * q;
            else
                rotation = q * rotation;
        }

        internal void CopyPlacement(Transform _from)
        {
            localPos = _from.localPos;
            localRot = _from.localRot;
            localScl = _from.localScl;
        }

        private static float Div(float _a, float _b)
        {
            return _b == 0f ? 0f : _a / _b;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Reads and writes the x and y of localPosition directly, ignoring anchors and pivot; in
        /// Unity it is measured from the anchor reference point, so the two match only when that
        /// point lies at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                RectTransform p = parentRef as RectTransform;
                Vector2 ps = p != null ? p.rect.size : Vector2.zero;
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x;
                float h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis _axis, float _size)
        {
            RectTransform p = parentRef as RectTransform;
            Vector2 ps = p != null ? p.rect.size : Vector2.zero;
            int i = (int)_axis;
            Vector2 d = sizeDelta;
            d[i] = _size - (anchorMax[i] - anchorMin[i]) * ps[i];
            sizeDelta = d;
        }
    }
}
