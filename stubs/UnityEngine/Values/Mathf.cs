// Stands in for the Unity engine: Mathf and Random.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float _f) { return (float)Math.Sin(_f); }
        public static float Cos(float _f) { return (float)Math.Cos(_f); }
        public static float Acos(float _f) { return (float)Math.Acos(_f); }
        public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
        public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
        public static float Pow(float _f, float _p) { return (float)Math.Pow(_f, _p); }
        public static float Log(float _f) { return (float)Math.Log(_f); }
        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Abs(int _value) { return Math.Abs(_value); }
        public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }

        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
        public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }

        public static float Min(params float[] _values)
        {
            if (_values.Length == 0) return 0f;
            float m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] < m) m = _values[i];
            return m;
        }

        public static int Min(params int[] _values)
        {
            if (_values.Length == 0) return 0;
            int m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] < m) m = _values[i];
            return m;
        }

        public static float Max(params float[] _values)
        {
            if (_values.Length == 0) return 0f;
            float m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] > m) m = _values[i];
            return m;
        }

        public static int Max(params int[] _values)
        {
            if (_values.Length == 0) return 0;
            int m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] > m) m = _values[i];
            return m;
        }

        public static float Floor(float _f) { return (float)Math.Floor(_f); }
        public static float Ceil(float _f) { return (float)Math.Ceiling(_f); }
        public static float Round(float _f) { return (float)Math.Round(_f); }
        public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static int RoundToInt(float _f) { return (int)Math.Round(_f); }

        public static float Clamp(float _value, float _min, float _max)
        {
            if (_value < _min) return _min;
            if (_value > _max) return _max;
            return _value;
        }

        public static int Clamp(int _value, int _min, int _max)
        {
            if (_value < _min) return _min;
            if (_value > _max) return _max;
            return _value;
        }

        public static float Clamp01(float _value) { return Clamp(_value, 0f, 1f); }

        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }

        public static float InverseLerp(float _a, float _b, float _value)
        {
            return _a != _b ? Clamp01((_value - _a) / (_b - _a)) : 0f;
        }

        public static float Repeat(float _t, float _length)
        {
            return Clamp(_t - Floor(_t / _length) * _length, 0f, _length);
        }

        public static float PingPong(float _t, float _length)
        {
            _t = Repeat(_t, _length * 2f);
            return _length - Abs(_t - _length);
        }

        public static float DeltaAngle(float _current, float _target)
        {
            float d = Repeat(_target - _current, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }

        public static float LerpAngle(float _a, float _b, float _t)
        {
            return _a + DeltaAngle(_a, _b) * Clamp01(_t);
        }

        public static float MoveTowards(float _current, float _target, float _maxDelta)
        {
            if (Abs(_target - _current) <= _maxDelta) return _target;
            return _current + Sign(_target - _current) * _maxDelta;
        }

        public static bool Approximately(float _a, float _b)
        {
            return Abs(_b - _a) < Max(1E-06f * Max(Abs(_a), Abs(_b)), Epsilon * 8f);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static float value
        {
            // NextDouble never returns 1, so this value is always below 1; Unity's Random.value
            // can be 1.
            get { return (float)random.NextDouble(); }
        }

        /// <summary>
        /// The max is exclusive; when max is not above min the min is returned.
        /// </summary>
        public static int Range(int _min, int _max)
        {
            return _max > _min ? random.Next(_min, _max) : _min;
        }

        /// <summary>
        /// The max is inclusive.
        /// </summary>
        public static float Range(float _min, float _max)
        {
            return _min + (_max - _min) * (float)(random.Next(0, 16777217) / 16777216.0);
        }
    }
}
