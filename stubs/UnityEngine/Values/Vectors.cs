// Stands in for the Unity engine: Vector2, Vector3, Vector4 and Vector3Int.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public float this[int _index]
        {
            get { return _index == 0 ? x : _index == 1 ? y : throw new IndexOutOfRangeException("Invalid Vector2 index!"); }
            set
            {
                if (_index == 0) x = value;
                else if (_index == 1) y = value;
                else throw new IndexOutOfRangeException("Invalid Vector2 index!");
            }
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1E-05f ? this / m : zero;
            }
        }

        public static float Dot(Vector2 _a, Vector2 _b) { return _a.x * _b.x + _a.y * _b.y; }
        public static float Distance(Vector2 _a, Vector2 _b) { return (_a - _b).magnitude; }

        public static float Angle(Vector2 _from, Vector2 _to)
        {
            float d = Mathf.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
            if (d < 1E-15f) return 0f;
            return Mathf.Acos(Mathf.Clamp(Dot(_from, _to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Vector2(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t);
        }

        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
        public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }

        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0f); }

        public override bool Equals(object _other) { return _other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public Vector3(float _x, float _y)
        {
            x = _x;
            y = _y;
            z = 0f;
        }

        public float this[int _index]
        {
            get
            {
                switch (_index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (_index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { return Normalize(this); } }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 _v)
        {
            float m = _v.magnitude;
            return m > 1E-05f ? _v / m : zero;
        }

        public static float SqrMagnitude(Vector3 _v) { return _v.sqrMagnitude; }
        public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }
        public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
        public static Vector3 Min(Vector3 _a, Vector3 _b) { return new Vector3(Mathf.Min(_a.x, _b.x), Mathf.Min(_a.y, _b.y), Mathf.Min(_a.z, _b.z)); }
        public static Vector3 Max(Vector3 _a, Vector3 _b) { return new Vector3(Mathf.Max(_a.x, _b.x), Mathf.Max(_a.y, _b.y), Mathf.Max(_a.z, _b.z)); }

        public static float Angle(Vector3 _from, Vector3 _to)
        {
            float d = Mathf.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
            if (d < 1E-15f) return 0f;
            return Mathf.Acos(Mathf.Clamp(Dot(_from, _to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
        }

        public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDistanceDelta)
        {
            Vector3 d = _target - _current;
            float m = d.magnitude;
            if (m <= _maxDistanceDelta || m < 1E-15f) return _target;
            return _current + d / m * _maxDistanceDelta;
        }

        public static Vector3 Project(Vector3 _vector, Vector3 _onNormal)
        {
            float s = Dot(_onNormal, _onNormal);
            // In this stub, a normal whose squared length is below 1e-15 projects to zero, so
            // ProjectOnPlane then returns the vector unchanged. Unity's Project only does this
            // below Mathf.Epsilon, which is far smaller, so there a very short but nonzero normal
            // still gives a real projection.
            if (s < 1E-15f) return zero;
            return _onNormal * (Dot(_vector, _onNormal) / s);
        }

        public static Vector3 ProjectOnPlane(Vector3 _vector, Vector3 _planeNormal)
        {
            return _vector - Project(_vector, _planeNormal);
        }

        /// <summary>
        /// Turns the direction of current towards target by at most maxRadiansDelta and moves its length by at
        /// most maxMagnitudeDelta.
        /// </summary>
        public static Vector3 RotateTowards(Vector3 _current, Vector3 _target, float _maxRadiansDelta, float _maxMagnitudeDelta)
        {
            float fromMag = _current.magnitude;
            float toMag = _target.magnitude;
            float mag = Mathf.MoveTowards(fromMag, toMag, _maxMagnitudeDelta);
            if (fromMag < 1E-05f || toMag < 1E-05f) return MoveTowards(_current, _target, _maxMagnitudeDelta);
            Vector3 from = _current / fromMag;
            Vector3 to = _target / toMag;
            float angle = Mathf.Acos(Mathf.Clamp(Dot(from, to), -1f, 1f));
            if (angle <= _maxRadiansDelta || angle < 1E-06f) return to * mag;
            Vector3 axis = Cross(from, to);
            if (axis.sqrMagnitude < 1E-12f)
            {
                axis = Cross(from, Mathf.Abs(from.x) < 0.9f ? right : up);
            }
            Vector3 dir = Quaternion.AngleAxis(_maxRadiansDelta * Mathf.Rad2Deg, axis) * from;
            return dir * mag;
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
        public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

        public override bool Equals(object _other) { return _other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
        public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }

        public static Vector4 operator +(Vector4 _a, Vector4 _b) { return new Vector4(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z, _a.w + _b.w); }
        public static Vector4 operator -(Vector4 _a, Vector4 _b) { return new Vector4(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z, _a.w - _b.w); }
        public static Vector4 operator *(Vector4 _a, float _d) { return new Vector4(_a.x * _d, _a.y * _d, _a.z * _d, _a.w * _d); }
        public static Vector4 operator /(Vector4 _a, float _d) { return new Vector4(_a.x / _d, _a.y / _d, _a.z / _d, _a.w / _d); }
        public static bool operator ==(Vector4 _a, Vector4 _b) { Vector4 d = _a - _b; return d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w < 9.99999944E-11f; }
        public static bool operator !=(Vector4 _a, Vector4 _b) { return !(_a == _b); }

        public static implicit operator Vector4(Vector3 _v) { return new Vector4(_v.x, _v.y, _v.z, 0f); }
        public static implicit operator Vector3(Vector4 _v) { return new Vector3(_v.x, _v.y, _v.z); }
        public static implicit operator Vector4(Vector2 _v) { return new Vector4(_v.x, _v.y, 0f, 0f); }
        public static implicit operator Vector2(Vector4 _v) { return new Vector2(_v.x, _v.y); }

        public override bool Equals(object _other) { return _other is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }

    [Serializable]
    public struct Vector3Int
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int _x, int _y, int _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static implicit operator Vector3(Vector3Int _v) { return new Vector3(_v.x, _v.y, _v.z); }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }
}
