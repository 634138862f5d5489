// Stands in for the Unity engine: colliders as axis-aligned boxes, ray/sphere queries on them, trigger messages; no forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

        public Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(LocalCenter), Abs(Vector3.Scale(LocalSize, transform.lossyScale))); }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && owner.activeInHierarchy; }
        }

        private static Vector3 Abs(Vector3 _v)
        {
            return new Vector3(Mathf.Abs(_v.x), Mathf.Abs(_v.y), Mathf.Abs(_v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize { get { return size; } }
    }

    /// <summary>
    /// Queries treat the sphere as its bounding box, so a ray can hit its corners, unlike Unity's
    /// true sphere shape.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
    }

    // Move places the transform; a solid box met from above or below stops the vertical part, one met sideways the horizontal part.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        private CollisionFlags lastFlags;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }

        public bool isGrounded { get { return (lastFlags & CollisionFlags.Below) != 0; } }

        public CollisionFlags collisionFlags { get { return lastFlags; } }

        public CollisionFlags Move(Vector3 _motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            Transform t = transform;
            float startBottom = bounds.min.y;
            float startTop = bounds.max.y;
            t.position += new Vector3(0f, _motion.y, 0f);
            foreach (Collider c in Solids())
            {
                Bounds me = bounds, other = c.bounds;
                if (!Overlap(me, other))
                    continue;
                if (_motion.y <= 0f && startBottom >= other.max.y - 0.01f)
                {
                    t.position += new Vector3(0f, other.max.y - me.min.y, 0f);
                    flags |= CollisionFlags.Below;
                }
                else if (_motion.y > 0f && startTop <= other.min.y + 0.01f)
                {
                    t.position -= new Vector3(0f, me.max.y - other.min.y, 0f);
                    flags |= CollisionFlags.Above;
                }
            }
            Vector3 before = t.position;
            t.position += new Vector3(_motion.x, 0f, _motion.z);
            foreach (Collider c in Solids())
            {
                if (Overlap(bounds, c.bounds))
                {
                    t.position = before;
                    flags |= CollisionFlags.Sides;
                    break;
                }
            }
            lastFlags = flags;
            return flags;
        }

        private List<Collider> Solids()
        {
            return EngineHost.colliders.FindAll(c => c != this && !c.isTrigger && c.Live);
        }

        // Touching faces do not count, so standing on a box is not a side hit.
        private static bool Overlap(Bounds _a, Bounds _b)
        {
            const float e = 0.001f;
            return _a.min.x < _b.max.x - e && _a.max.x > _b.min.x + e && _a.min.y < _b.max.y - e && _a.max.y > _b.min.y + e
                && _a.min.z < _b.max.z - e && _a.max.z > _b.min.z + e;
        }
    }

    /// <summary>
    /// No forces act here: velocity and gravity never move the body and Sleep only sets a flag,
    /// where Unity simulates the body.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        private bool sleeping;

        public void Sleep()
        {
            sleeping = true;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
        public Collider collider;

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public sealed class Physics
    {
        public const int DefaultRaycastLayers = -5;
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            return Cast(_ray, 0f, out _hit, _maxDistance, _layerMask);
        }

        public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance)
        {
            return Cast(_ray, 0f, out _hit, _maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            return Cast(new Ray(_origin, _direction), 0f, out _hit, _maxDistance, _layerMask);
        }

        public static bool SphereCast(Vector3 _origin, float _radius, Vector3 _direction, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            return Cast(new Ray(_origin, _direction), _radius, out _hit, _maxDistance, _layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 _position, float _radius, int _layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in EngineHost.colliders)
            {
                if (c.Live && InMask(c, _layerMask) && c.bounds.SqrDistance(_position) <= _radius * _radius)
                    list.Add(c);
            }
            return list.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 _position, float _radius)
        {
            return OverlapSphere(_position, _radius, DefaultRaycastLayers);
        }

        private static bool InMask(Collider _c, int _layerMask)
        {
            return (_layerMask & (1 << _c.gameObject.layer)) != 0;
        }

        // The nearest collider box (grown by the radius) that the ray enters within the distance.
        private static bool Cast(Ray _ray, float _radius, out RaycastHit _hit, float _maxDistance, int _layerMask)
        {
            _hit = new RaycastHit();
            bool found = false;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Live || !InMask(c, _layerMask))
                    continue;
                Bounds b = c.bounds;
                b.extents += Vector3.one * _radius;
                float d;
                if (b.IntersectRay(_ray, out d) && d <= _maxDistance && (!found || d < _hit.distance))
                {
                    found = true;
                    _hit.collider = c;
                    _hit.distance = d;
                    _hit.point = c.bounds.ClosestPoint(_ray.GetPoint(d));
                    // The normal is always the reverse of the ray direction here, not the surface
                    // normal that Unity reports.
                    _hit.normal = -_ray.direction;
                }
            }
            return found;
        }

        private static bool Moves(Collider _c)
        {
            return _c is CharacterController || _c.attachedRigidbody != null;
        }

        // A pair with a trigger and something that moves (a Rigidbody or CharacterController) gets OnTriggerEnter once per entry.
        internal static void CheckTriggers()
        {
            List<Collider> live = EngineHost.colliders.FindAll(c => c.Live);
            List<Collider> moving = live.FindAll(Moves);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in moving)
            {
                Bounds ab = a.bounds;
                foreach (Collider b in live)
                {
                    if (ReferenceEquals(a, b) || (!a.isTrigger && !b.isTrigger) || ReferenceEquals(a.owner, b.owner))
                        continue;
                    if (Moves(b) && b.GetHashCode() < a.GetHashCode())
                        continue;
                    if (ab.Intersects(b.bounds))
                        now.Add((a, b));
                }
            }
            // Only OnTriggerEnter is sent; Unity also sends OnTriggerStay, OnTriggerExit and the
            // collision messages, which never occur in this stub.
            foreach ((Collider, Collider) pair in now)
            {
                if (touching.Contains(pair))
                    continue;
                Send(pair.Item1, pair.Item2);
                Send(pair.Item2, pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(Collider _to, Collider _other)
        {
            if (!_to.Live || !_other.Live)
                return;
            foreach (Component c in _to.owner.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !mb.awoken)
                    continue;
                System.Reflection.MethodInfo m = EngineHost.FindMethod(mb.GetType(), "OnTriggerEnter", typeof(Collider));
                if (m != null)
                    EngineHost.Call(mb, m, new object[] { _other });
            }
        }
    }
}
