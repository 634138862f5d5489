/*
 * Runs a flower trap that waits for the runner and then cycles between jetting and recharging.
 * After the runner comes within beginDistance, Jet starts the spray, and the shared timer counts
 * jetTime before Stop ends it and readyTime before the next Jet. Trigger hits close to the
 * flower's centre set off its explosion spell and remove it. Farther hits count only while
 * jetting, where the base trap handles them. CrashedBySlim gives other code a way to explode it
 * directly.
 */
using Incoming.AIExtension;
using System;
using UnityEngine;

namespace PelreVio.Enemies
{
    public class Enemy_WaterFlower : EnemyTriggerTrap
    {
        // 起始距离
        [HideInInspector, SerializeField]
        protected float beginDistance;
        // 喷射时间
        [HideInInspector, SerializeField]
        protected float jetTime;
        // 蓄力时间数
        [HideInInspector, SerializeField]
        protected float readyTime;
        // 自爆技能
        [HideInInspector, SerializeField]
        protected int explosionSpellID;
        // 喷射特效
        [SerializeField]
        protected ParticleSystem jettingPosion;
        // 自己花的碰撞大小
        [SerializeField]
        protected float sizeOfFlowerSelf; 
        /// <summary>
        /// Shared by both phases: Jet and Stop reset it to 0, then CheckJettingTimer or
        /// CheckReadyTimer adds the frame time.
        /// </summary>
        protected float timer;

        private BasicAINode
            Ready = new BasicAINode(),
            Jetting = new BasicAINode(),
            Stoping = new BasicAINode();

        public override void Regist()
        {
            base.Regist();
            PELVITIXContainer.instance.spellList[explosionSpellID].Regist(3);
        }

        public override void UnRegist()
        {
            base.UnRegist();
            PELVITIXContainer.instance.spellList[explosionSpellID].UnRegist();

        }

        /// <summary>
        /// jetTime adds the enemy's level to the table value. For example, 2 seconds at level 3
        /// gives a 5-second spray. Floats parse with the invariant culture.
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            
            beginDistance = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
            jetTime = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture) + level;
            readyTime = float.Parse(_info.otherProerties[3], System.Globalization.CultureInfo.InvariantCulture);
            explosionSpellID = int.Parse(_info.otherProerties[4]);
        }

        /// <summary>
        /// A collider nearer than sizeOfFlowerSelf to the flower's centre means the flower itself
        /// was hit, so it explodes and deactivates. Otherwise, the hit is passed to the base trap
        /// only during the Jetting state.
        /// </summary>
        protected override void OnTriggerEnter(Collider _collider)
        {
            if (Vector3.Distance(cachedTransform.position,
                _collider.transform.position) < sizeOfFlowerSelf)
            {
                CastSpell(explosionSpellID, Level);
                Deactive();
            }
            else if (curAINode == Jetting && timer >= 0)
            {
                base.OnTriggerEnter(_collider);
            }
        }

        /// <summary>
        /// Explodes through the CastSpell overload with a null second argument and the level, then
        /// deactivates.
        /// </summary>
        public void CrashedBySlim()
        {
            CastSpell(explosionSpellID, null, level);
            Deactive();
        }

        // 喷射水花
        protected override void InitAI()
        {
            // Ready waits for CheckBeginDistance, then Jet. After that, Jetting and Stoping swap
            // back and forth through Stop and Jet with no end, until the flower is deactivated.
            if (curAINode == null)
            {
                Ready.targets = new BasicAINode[1];
                Ready.conditions = new Predicate[1][];
                Ready.conditions[0] = new Predicate[1];
                Ready.actions = new Action[1];
                
                Ready.targets[0] = Jetting;
                Ready.conditions[0][0] = CheckBeginDistance;
                Ready.actions[0] = Jet;

                Jetting.targets = new BasicAINode[1];
                Jetting.conditions = new Predicate[1][];
                Jetting.conditions[0] = new Predicate[1];
                Jetting.actions = new Action[1];
                
                Jetting.targets[0] = Stoping;
                Jetting.conditions[0][0] = CheckJettingTimer;
                Jetting.actions[0] = Stop;

                Stoping.targets = new BasicAINode[1];
                Stoping.conditions = new Predicate[1][];
                Stoping.conditions[0] = new Predicate[1];
                Stoping.actions = new Action[1];
                
                Stoping.targets[0] = Jetting;
                Stoping.conditions[0][0] = CheckReadyTimer;
                Stoping.actions[0] = Jet;
            }


            curAINode = Ready;
        }

        protected override void Update()
        {
            // Polls the AI every frame; this drives the timer predicates.
            UpdateAI();
        }

        private bool CheckBeginDistance()
        {
            if (distanceToPlayer < beginDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns on the Jeting flag, fires the Jet trigger, starts the particle spray and zeroes
        /// timer for the jet phase.
        /// </summary>
        private void Jet()
        {
            cachedAnimator.SetBool("Jeting", true);
            cachedAnimator.SetTrigger("Jet");
            jettingPosion.Play();
            timer = 0;
        }

        private bool CheckJettingTimer()
        {
            timer += Time.deltaTime;
            if (timer >= jetTime)
            {
                return true;
            }

            return false;
        }

        private void Stop()
        {
            cachedAnimator.SetBool("Jeting", false);
            jettingPosion.Stop();
            timer = 0;
        }

        private bool CheckReadyTimer()
        {
            timer += Time.deltaTime;
            if (timer >= readyTime)
            {
                return true;
            }

            return false;
        }
    }
}
