/*
 * Summoned wave that first travels for delay seconds at the master's speed, then covers range more
 * units over chasingTime and deactivates. During one activation it casts its spell once on each
 * collider in layerMask that it touches. Its settings come from otherProerties[0..4], and
 * masterSpeed comes from SetByMaster and is read in Active.
 */
using PelreVio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelreVio.Enemies {
public class EnemyWave : Enemy, IEnemySummoned {
        [HideInInspector, SerializeField]
        protected float delay;
        [HideInInspector, SerializeField]
        protected int spellID;
        [HideInInspector, SerializeField]
        protected float chasingTime;
        [HideInInspector, SerializeField]
        protected float range;
        [HideInInspector, SerializeField]
        private int layerMask;

        protected HashSet<int> colliedColliderCache;

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
            base.SetAttributes(_level, _info);

            delay = float.Parse(_info.otherProerties[0], System.Globalization.CultureInfo.InvariantCulture);
            chasingTime = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
            range = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture);
            spellID = int.Parse(_info.otherProerties[3]);
            layerMask = SpellNode.GetLayerMask(_info.otherProerties[4]);
        }
        public override void Regist() {
            PELVITIXContainer.instance.spellList[spellID].Regist(10);
        }
        public override void UnRegist() {
            PELVITIXContainer.instance.spellList[spellID].UnRegist(false);
        }
        
        protected override void InitAI() {}

        public override void Active() {
            base.Active();

            // Example: delay 2 and masterSpeed 8 give 16 units over 2 seconds, and the second leg
            // starts from there.
            StepBack(delay * masterSpeed, delay, () => {
                StepBack(range, chasingTime, Deactive, false);
            }, false);

            if(colliedColliderCache==null) {
                colliedColliderCache = new HashSet<int>();
            }
        }

        public override void Deactive() {
            colliedColliderCache.Clear();
            base.Deactive();
        }
        
        protected virtual void OnTriggerEnter(Collider _c) {
            // The layer bit test keeps only layers in layerMask, so layer 9 is checked as bit 512.
            // The hash cache makes each collider count at most once until Deactive clears it.
            if(((1 << _c.gameObject.layer) & layerMask) != 0 && !colliedColliderCache.Contains(_c.GetHashCode())) {
                colliedColliderCache.Add(_c.GetHashCode());

                GameCharacter d = _c.GetComponent<GameCharacter>();

                if(d != null) {
                    CastSpell(spellID, d, level);
                }
            }
        }

        private float masterSpeed = 0;
        public void SetByMaster(params object[] _objs) {
            // Only the second argument is read, and it must be a boxed float for the cast to
            // succeed.
            masterSpeed = (float)_objs[1];
        }
    }
}
