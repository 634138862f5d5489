/*
 * Provides pooled trigger volumes for lasting spell effects. The static Create overloads take an
 * instance from the shared pool, place and parent it, then set it up as a box or a sphere trigger
 * with a layer mask and callback. OnTriggerEnter passes matching objects to that callback until
 * ShutDown clears it. Create only works after the first instance has woken and built the pool.
 */
using System;
using Incoming.Script;
using UnityEngine;

namespace PelreVio
{
    public class SpellConstantCollision : MonoBehaviour
    {
        //object pool
        private const int poolSize = 10;
        /// <summary>
        /// Shared by all instances and built once in Awake; Create dereferences it, so it is null
        /// until an instance has woken and again after the origin is destroyed.
        /// </summary>
        public static GameObjectPool<SpellConstantCollision> pool;

        //cache
        public GameObject cacheObject;
        public Transform cacheTransform;
        public BoxCollider boxCollider;
        public SphereCollider sphereCollider;

        //callback function
        private Action<GameObject> handlerOnTriggerEnter;
        //mask
        private int cacheLayer;

        public static SpellConstantCollision Create(Vector3 _pos, Vector3 _dir, float _len, Action<GameObject> _delegate, int _layer, Transform _parent)
        {
            SpellConstantCollision _instance;
            pool.GetObject(out _instance);
            // The box is centred half the length along _dir so it spans from _pos to _pos + _len *
            // _dir; e.g. _pos (0,0,0), _dir forward and _len 4 give centre (0,0,2).
            _instance.cacheTransform.position = _pos + _len * 0.5f * _dir;
            _instance.cacheTransform.rotation = Quaternion.LookRotation(_dir);
            _instance.cacheTransform.parent = _parent;
            // LookRotation aligns local z with _dir, so only the z size carries the length while x
            // and y stay zero.
            _instance.SetAsBoxCollider(new Vector3(0f, 0f, _len), _delegate, _layer);
            return _instance;
        }

        public static SpellConstantCollision Create(Vector3 _pos, Vector3 _dir, Vector3 _size, Action<GameObject> _delegate, int _layer, Transform _parent)
        {
            SpellConstantCollision _instance;
            pool.GetObject(out _instance);
            _instance.cacheTransform.position = _pos;
            _instance.cacheTransform.rotation = Quaternion.LookRotation(_dir);
            _instance.cacheTransform.parent = _parent;
            _instance.SetAsBoxCollider(_size, _delegate, _layer);
            return _instance;
        }

        public static SpellConstantCollision Create(Vector3 _pos, float _rad, Action<GameObject> _delegate, int _layer, Transform _parent)
        {
            SpellConstantCollision _instance;
            pool.GetObject(out _instance);
            _instance.cacheTransform.position = _pos;
            _instance.cacheTransform.rotation = Quaternion.identity;
            _instance.cacheTransform.parent = _parent;
            _instance.SetAsSphereCollider(_rad, _delegate, _layer);
            return _instance;
        }

        public static SpellConstantCollision originOne = null;

        private void Awake()
        {
            // Only the first instance to wake builds the pool from its own object and then hides
            // that template.
            if (originOne == null)
            {
                originOne = this;
                pool = new GameObjectPool<SpellConstantCollision>(originOne.cacheObject, poolSize);
                originOne.cacheObject.SetActive(false);
                for (int i = 0; i < poolSize; ++i)
                    pool.GetObject().SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if(originOne == this)
            {
                originOne = null;
                pool.ClearAndDispose();
                pool = null;
            }
            //如果长时技能被不恰当的删除了
            else if(cacheTransform.parent != null)
            {
                // Reached when a non-origin instance is destroyed while still parented, that is
                // without ShutDown having detached it.
                Debug.LogWarning("长时技能碰撞体被错误的删除了！");
            }
        }

        public void SetAsBoxCollider(Vector3 _size, Action<GameObject> _delegate, int _layer)
        {
            cacheObject.SetActive(true);
            boxCollider.size = _size;
            boxCollider.enabled = true;
            // Exactly one collider is left enabled, so a reused instance does not keep its
            // previous shape.
            sphereCollider.enabled = false;
            cacheLayer = _layer;
            handlerOnTriggerEnter = _delegate;
        }

        public void SetAsSphereCollider(float _radius, Action<GameObject> _delegate, int _layer)
        {
            cacheObject.SetActive(true);
            sphereCollider.radius = _radius;
            boxCollider.enabled = false;
            sphereCollider.enabled = true;
            cacheLayer = _layer;
            handlerOnTriggerEnter = _delegate;
        }

        public void ShutDown()
        {
            handlerOnTriggerEnter = null;
            cacheObject.SetActive(false);
            // Detaching means destroying the former parent no longer destroys this pooled object.
            cacheTransform.parent = null;
        }

        private void OnTriggerEnter(Collider _collider)
        {
            int _layer = 1 << _collider.gameObject.layer;
            // Bit test: a collider on layer 8 gives 256, and the callback runs only when
            // cacheLayer has bit 8 set and a handler is present.
            if ((_layer & cacheLayer) == _layer && handlerOnTriggerEnter != null)
            {
                handlerOnTriggerEnter(_collider.gameObject);
            }
        }
    }
}
