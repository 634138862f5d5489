/*
 * Base curve whose point and look-at queries both return Vector3.zero unless a subclass overrides
 * them.
 */
using UnityEngine;

namespace Incoming.Tools
{
    public class BezireCurve
    {
        public virtual Vector3 GetPoint(float _t)
        {
            return Vector3.zero;
        }

        public virtual Vector3 GetLookAtPoint(float _t)
        {
            return Vector3.zero;
        }
    }
}
