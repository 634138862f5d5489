/*
 * Runs a summoned slime that surfaces near the runner, readies an attack and casts it when the
 * runner reaches it. Its AI polls distance and hp. Each state can fall to Dead, and Die picks an
 * ordinary death or a self-explosion by how many hits it took. GetInjured counts hits and knocks
 * the slime back to attack range after each one. The fourth hit forces hp to 0. SetByMaster takes
 * the lateral offset from the summoner.
 */
using DG.Tweening;
using Incoming.AIExtension;
using System;
using UnityEngine;

namespace PelreVio.Enemies
{
    public class Enemy_WaterSlim : Enemy, IEnemySummoned
    {
        // 攻击弹丸ID
        [SerializeField, HideInInspector]
        protected int attackSpellID;
        [SerializeField]
        protected MaterialAnimation materialAnimation;
        // 警戒距离
        [SerializeField, HideInInspector]
        protected float alertRange;
        // 攻击距离
        [SerializeField, HideInInspector]
        private float attackRange;
        // 自爆EXP技能ID
        [SerializeField, HideInInspector]
        private int selfExpID;

        /// <summary>
        /// Dead and Pass have no exits, so reaching either ends the AI.
        /// </summary>
        private BasicAINode HidingInWater = new BasicAINode(),
            ReadyToAttack = new BasicAINode(),
            TryAttack = new BasicAINode(),
            Dead = new BasicAINode(),
            Pass = new BasicAINode();

        /// <summary>
        /// Reads four values from otherProerties positions 0 to 3 in fixed order; a missing or
        /// unparsable entry throws.
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            attackSpellID = int.Parse(_info.otherProerties[0]);
            alertRange = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
            attackRange = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture);
            selfExpID = int.Parse(_info.otherProerties[3]);
        }

        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[attackSpellID].Regist(10);
            PELVITIXContainer.instance.spellList[selfExpID].Regist(2);
        }

        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[attackSpellID].UnRegist();
            PELVITIXContainer.instance.spellList[selfExpID].UnRegist();
        }

        /// <summary>
        /// Deals damage equal to full hp through GetInjured, which also counts as a hit.
        /// </summary>
        public override void Kill()
        {
            GetInjured(hp, Player.instance);
        }

        /// <summary>
        /// HidingInWater goes to ReadyToAttack within alertRange (FindPlayer). ReadyToAttack goes
        /// to TryAttack within attackRange (AttackPlayer). TryAttack goes to Pass once the runner
        /// reaches the slime (CastSpellAttack). Each of the three also links to Dead through
        /// CheckHP and Die.
        /// </summary>
        protected override void InitAI()
        {
            if (curAINode == null)
            {
                HidingInWater.targets = new BasicAINode[2];
                HidingInWater.conditions = new Predicate[2][];
                HidingInWater.conditions[0] = new Predicate[1];
                HidingInWater.conditions[1] = new Predicate[1];
                HidingInWater.actions = new Action[2];
                
                HidingInWater.targets[0] = Dead;
                HidingInWater.targets[1] = ReadyToAttack;
                HidingInWater.conditions[0][0] = CheckHP;
                HidingInWater.conditions[1][0] = CheckReadyDistance;
                HidingInWater.actions[0] = Die;
                HidingInWater.actions[1] = FindPlayer;

                ReadyToAttack.targets = new BasicAINode[2];
                ReadyToAttack.conditions = new Predicate[2][];
                ReadyToAttack.conditions[0] = new Predicate[1];
                ReadyToAttack.conditions[1] = new Predicate[1];
                ReadyToAttack.actions = new Action[2];
                
                ReadyToAttack.targets[0] = Dead;
                ReadyToAttack.targets[1] = TryAttack;
                ReadyToAttack.conditions[0][0] = CheckHP;
                ReadyToAttack.conditions[1][0] = CheckAttackDistance;
                ReadyToAttack.actions[0] = Die;
                ReadyToAttack.actions[1] = AttackPlayer;

                TryAttack.targets = new BasicAINode[2];
                TryAttack.conditions = new Predicate[2][];
                TryAttack.conditions[0] = new Predicate[1];
                TryAttack.conditions[1] = new Predicate[1];
                TryAttack.actions = new Action[2];
                
                TryAttack.targets[0] = Dead;
                TryAttack.targets[1] = Pass;
                TryAttack.conditions[0][0] = CheckHP;
                TryAttack.conditions[1][0] = CheckCastSpellDistance;
                TryAttack.actions[0] = Die;
                TryAttack.actions[1] = CastSpellAttack;

                Dead.targets = new BasicAINode[0];
                Dead.conditions = new Predicate[0][];
                Dead.actions = new Action[0];

                Pass.targets = new BasicAINode[0];
                Pass.conditions = new Predicate[0][];
                Pass.actions = new Action[0];
            }
            
            curAINode = HidingInWater;
        }

        private bool CheckHP()
        {
            if (curHp <= 0)
            {
                return true;
            }

            return false;
        }

        private bool CheckReadyDistance()
        {
            if (distanceToPlayer <= alertRange)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables the collider so no more hits land. Up to three hits, it steps back 20 and dies
        /// normally. From the fourth hit on, it steps back 30, casts the explosion spell, shows an
        /// Explosion label, deactivates and raises the kill event.
        /// </summary>
        private void Die()
        {
            cachedCollider.enabled = false;
            if (attackedTime <= 3)
            {
                StepBack(20, 0.2f, OridinaryDeath);
            }
            else
            {
                StepBack(30, 0.1f, () =>
                {
                    CastSpell(selfExpID, Level);
                    MessageExchanger.SendToUI("show_text=value:Explosion;color:white", 
                        GetCurrentCenterPosition());
                    Deactive();
                    Enemy.TriggerKillEvent(this);
                });
            }
        }

        private void FindPlayer()
        {
            materialAnimation.Play("slim_awake_blinkeye");
            // Enabling the collider here makes it hittable once it surfaces; Die turns it off
            // again.
            cachedCollider.enabled = true;
        }

        private bool CheckAttackDistance()
        {
            if (distanceToPlayer <= attackRange)
            {
                return true;
            }

            return false;
        }

        private void AttackPlayer()
        {
            ShowAlert();
            materialAnimation.Play("slim_ready");
        }

        /// <summary>
        /// True once distanceToPlayer is zero or less, meaning the runner has reached or passed the
        /// slime.
        /// </summary>
        private bool CheckCastSpellDistance()
        {
            if (distanceToPlayer <= 0)
            {
                return true;
            }

            return false;
        }

        private void CastSpellAttack()
        {
            // 释放大招
            cachedAnimator.SetTrigger("Attack");
            CastSpell(attackSpellID, Level);
        }

        /// <summary>
        /// Returns true when the slime is out. The hit count rises first, and the hp fraction
        /// before damage is saved for the health bar.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            attackedTime++;
            // Example: hp 100 and curHp 60 give 0.6.
            var percentage = (float) curHp / (float) hp;
            
            curHp -= _damage;

            if (_isCritical)
                MessageExchanger.SendToUI("show_text=value:Critical " 
                                          + _damage 
                                          + ";color:yellow;size:20", 
                    GetCurrentCenterPosition());
            else
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white",
                    GetCurrentCenterPosition());
            
            // 角色播放被击动画
            cachedAnimator.SetTrigger("Injured");
            if (curHp > 0)
            {
                // 流逝到状态2，再后退0.1s，可以重起攻击
                float distance;
                // For a Player attacker, distance is how far ahead of that player the slime
                // stands; any other attacker counts as 0.
                if (_attacker is Player)
                {
                    distance = standingDistance - ((Player) _attacker).DistanceHasRan;
                }
                else
                {
                    distance = 0;
                }

                // Knocks the slime back so it ends at attackRange ahead. Example: attackRange 15
                // with the slime 8 ahead gives a step of 7. When the step ends, the AI returns to
                // ReadyToAttack, so the attack can trigger again.
                var backDistance = attackRange - distance;
                if (attackedTime <= 3)
                {
                    StepBack(backDistance, 0.1f, () =>
                    {
                        curAINode = ReadyToAttack;
                    });
                }
                else
                {
                    // The fourth hit a slime survives still ends it. This return skips the health
                    // bar, and Die later takes the explosion branch because attackedTime is above
                    // 3.
                    curHp = 0;
                    return true;
                }
                
                // Sends the bar as before_after_-5, for example 0.6_0.4_-5.
                MessageExchanger.SendToUI("show_bloodline=" + percentage + "_"
                                                            + (float) curHp / (float) hp + "_"
                                                            + (-5f),
                    cachedTransform);
            }
            else
            {
                // Lethal damage draws the bar down to 0.
                MessageExchanger.SendToUI("show_bloodline=" + percentage + "_"
                                                            + 0 + "_"
                                                            + (-5f),
                    cachedTransform);
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the lateral offset from the first value, which must be a boxed Vector3 or the cast
        /// throws.
        /// </summary>
        public void SetByMaster(params object[] _values)
        {
            // ref enemy_slim
            offset = (Vector3) _values[0];
        }
    }
}
