// Stands in for the Unity engine: Rect, Bounds, Ray and LayerMask.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }

        public Vector2 position { get { return new Vector2(x, y); } }
        public Vector2 size { get { return new Vector2(width, height); } }
        public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }
        /// <summary>
        /// With a negative width or height these give the lower and upper edges. Unity's xMin and
        /// yMin return x and y as set, so its Contains finds nothing in such a rect.
        /// </summary>
        public float xMin { get { return Mathf.Min(x, x + width); } }
        public float xMax { get { return Mathf.Max(x, x + width); } }
        public float yMin { get { return Mathf.Min(y, y + height); } }
        public float yMax { get { return Mathf.Max(y, y + height); } }

        public bool Contains(Vector2 _point)
        {
            return _point.x >= xMin && _point.x < xMax && _point.y >= yMin && _point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 _center, Vector3 _size)
        {
            center = _center;
            extents = _size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 _point)
        {
            Vector3 lo = min, hi = max;
            return _point.x >= lo.x && _point.x <= hi.x && _point.y >= lo.y && _point.y <= hi.y && _point.z >= lo.z && _point.z <= hi.z;
        }

        public bool Intersects(Bounds _other)
        {
            Vector3 lo = min, hi = max, olo = _other.min, ohi = _other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public void Encapsulate(Vector3 _point)
        {
            Vector3 lo = Vector3.Min(min, _point), hi = Vector3.Max(max, _point);
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        public void Encapsulate(Bounds _bounds)
        {
            Encapsulate(_bounds.min);
            Encapsulate(_bounds.max);
        }

        public Vector3 ClosestPoint(Vector3 _point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(_point.x, lo.x, hi.x), Mathf.Clamp(_point.y, lo.y, hi.y), Mathf.Clamp(_point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 _point)
        {
            return (ClosestPoint(_point) - _point).sqrMagnitude;
        }

        /// <summary>
        /// Slab test; the distance is along the ray to where it enters, 0 when it starts inside.
        /// </summary>
        public bool IntersectRay(Ray _ray, out float _distance)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            Vector3 lo = min, hi = max;
            for (int i = 0; i < 3; i++)
            {
                float o = _ray.origin[i], d = _ray.direction[i];
                if (Mathf.Abs(d) < 1E-12f)
                {
                    if (o < lo[i] || o > hi[i])
                    {
                        _distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    _distance = 0f;
                    return false;
                }
            }
            _distance = tMin;
            return true;
        }

        public override string ToString()
        {
            return "Center: " + center + ", Extents: " + extents;
        }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 _origin, Vector3 _direction)
        {
            m_Origin = _origin;
            m_Direction = _direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float _distance)
        {
            return m_Origin + m_Direction * _distance;
        }

        public override string ToString()
        {
            return "Origin: " + m_Origin + ", Dir: " + m_Direction;
        }
    }

    /// <summary>
    /// Layer names are a fixed table: Unity's built-in layers and the ones the game's scripts name (the spell
    /// masks take 9-15 as Enemy, Player, Boss, Friend, Spell, Items, Walls).
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
            layerNames[8] = "Ground";
            layerNames[9] = "Enemy";
            layerNames[10] = "Player";
            layerNames[11] = "Boss";
            layerNames[12] = "Friend";
            layerNames[13] = "Spell";
            layerNames[14] = "Items";
            layerNames[15] = "Walls";
            layerNames[16] = "Props";
        }

        private int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask _mask) { return _mask.mask; }
        public static implicit operator LayerMask(int _intVal) { LayerMask m; m.mask = _intVal; return m; }

        /// <summary>
        /// An unknown name gives -1.
        /// </summary>
        public static int NameToLayer(string _layerName)
        {
            return string.IsNullOrEmpty(_layerName) ? -1 : Array.IndexOf(layerNames, _layerName);
        }

        public static string LayerToName(int _layer)
        {
            return _layer >= 0 && _layer < 32 ? layerNames[_layer] ?? "" : "";
        }

        public static int GetMask(params string[] _layerNames)
        {
            int m = 0;
            foreach (string n in _layerNames)
            {
                int l = NameToLayer(n);
                if (l != -1) m |= 1 << l;
            }
            return m;
        }
    }
}
