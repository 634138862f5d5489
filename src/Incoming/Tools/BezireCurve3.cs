/*
 * Holds a quadratic Bezier curve built from three control points and a length supplied by the
 * caller, and answers the base curve's point and look-at queries.
 */
using UnityEngine;

namespace Incoming.Tools
{
    [System.Serializable]
    public class BezireCurve3 : BezireCurve
    {
        public Vector3 p1;
        public Vector3 p2;
        public Vector3 p3;
        public Vector3 directionP2P3;
        public float length;

        private float tt;

        public BezireCurve3(Vector3 _p1, Vector3 _p2, Vector3 _p3, float _length)
        {
            p1 = _p1;
            p2 = _p2;
            p3 = _p3;

            // The p2-to-p3 vector is cached here for GetLookAtPoint; length is stored as given and
            // is not computed.
            directionP2P3 = p3 - p2;

            length = _length;
        }
        public BezireCurve3(Vector3 _p1, Vector3 _p2, Vector3 _p3, float _length,Vector3 _delta)
        {
            // All three points are shifted by the same _delta, so the cached p2-to-p3 direction is
            // the same as it would be without the shift.
            p1 = _p1+_delta;
            p2 = _p2+ _delta;
            p3 = _p3+_delta;

            directionP2P3 = p3 - p2;

            length = _length;
        }
        public override Vector3 GetPoint(float _progress)
        {
            float t = _progress;
            float u = 1f - _progress;
            float tt = t * t;
            float uu = u * u;
            // Computes (1-t)²·p1 + 2t(1-t)·p2 + t²·p3; for example, t = 0.5 gives 0.25·p1 + 0.5·p2
            // + 0.25·p3.
            return p1 * uu + 2f * t * u * p2 + tt * p3;
        }
        public override Vector3 GetLookAtPoint(float _t)
        {
            // Moves in a straight line from p2 at t = 0 to p3 at t = 1, not along the curve.
            return p2 + directionP2P3 * _t;
        }
    }
}
