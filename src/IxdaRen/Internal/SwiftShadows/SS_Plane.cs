/*
 * A plane stored as normal n and offset d, with n·x + d = 0. Raycast gives the hit distance in
 * units of the ray direction and reports true only for hits ahead of the origin.
 */
using UnityEngine;

namespace IxdaRen.Internal.SwiftShadows
{
    public struct SS_Plane
    {
        private Vector3 _normal;
        private float _distance;

        public void SetNormalAndPosition(Vector3 normal, Vector3 point)
        {
            _normal = normal;
            _distance = -Vector3.Dot(normal, point);
        }

        public bool Raycast(ref SS_Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, _normal);
            float ndot = -Vector3.Dot(ray.origin, _normal) - _distance;

            // A near-parallel ray, with dot product within ±1e-05, reports no hit and a distance
            // of 0.
            if (vdot < 1e-05f && vdot > -1e-05f)
            {
                enter = 0.0f;
                return false;
            }

            // For example, a normal pointing up through (0,2,0) gives d = -2, and a ray from the
            // origin pointing up gets enter = 2.
            enter = ndot / vdot;
            return enter > 0.0f;
        }
    }
}
