/*
 * A plain ray value, as taken by SS_Plane.Raycast. The direction is stored as given, so hit
 * distances are in its length units.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace IxdaRen.Internal.SwiftShadows
{
    public struct SS_Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public SS_Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }
}
