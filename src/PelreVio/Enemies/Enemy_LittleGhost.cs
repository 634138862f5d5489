/*
 * Runs a ghost that hides until the player is within alertRange, plays its attack within
 * attackRange and casts its attack spell once distanceToPlayer reaches 0, then ends in the Pass
 * node. Each stage checks health first, so death takes priority over moving on. Each non-lethal
 * hit pushes the ghost back to attackRange ahead of the player and sends the AI back to
 * ReadyToAttack. Any hit after the third kills it whatever its health, and such a death ends with
 * a self-explosion spell instead of the ordinary death.
 */
using System;

using UnityEngine;
using DG.Tweening;
using Incoming.AIExtension;

namespace PelreVio.Enemies
{
    public class Enemy_LittleGhost : Enemy
    {
        /// <summary>
        /// Spell index cast on contact; protected, like alertRange, so subclasses can use it.
        /// </summary>
        [SerializeField, HideInInspector]
        protected int attackSpellID;
        [HideInInspector, SerializeField]
        protected float alertRange;
        [SerializeField, HideInInspector]
        private float attackRange;
        /// <summary>
        /// Index of the spell cast when the ghost dies after more than three hits.
        /// </summary>
        [SerializeField, HideInInspector]
        private int selfExpID;

        #region AI Tree
        private BasicAINode HidingInWater = new BasicAINode();//躲于水中
        private BasicAINode ReadyToAttack = new BasicAINode();//靠近目标
        private BasicAINode TryAttack = new BasicAINode();//进行攻击
        private BasicAINode Dead = new BasicAINode();//死亡
        private BasicAINode Pass = new BasicAINode();
        #endregion

        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);

            // Four positional properties: attack spell, alert range, attack range and explosion
            // spell; the ranges are parsed culture-invariantly.
            attackSpellID = int.Parse(_info.otherProerties[0]);
            alertRange = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
            attackRange = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture);
            selfExpID = int.Parse(_info.otherProerties[3]);
        }

        /// <summary>
        /// 注册玩家技能
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[attackSpellID].Regist(10);
            // Both spells are registered because either may be cast: the attack by CastSpellAttack
            // and the explosion by Die.
            PELVITIXContainer.instance.spellList[selfExpID].Regist(2);
        }

        /// <summary>
        /// 取消注册玩家技能
        /// </summary>
        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[attackSpellID].UnRegist();//这里必须为false。
            PELVITIXContainer.instance.spellList[selfExpID].UnRegist();
        }

        public override void Kill()
        {
            GetInjured(hp, Player.instance);
        }

        public override void Active()
        {
            base.Active();
            speed = 0;
            cachedAnimator.SetFloat("Speed", speed);
            cachedAnimator.SetBool("IsMage", false);
            // Turns the collider back on, which Die turns off, so a reactivated ghost can be hit
            // again.
            cachedCollider.enabled = true;
        }

        protected override void InitAI()
        {
            if (curAINode == null)
            {
                HidingInWater.targets = new BasicAINode[2];
                HidingInWater.conditions = new Predicate[2][];

                HidingInWater.conditions[0] = new Predicate[1];
                HidingInWater.conditions[1] = new Predicate[1];

                HidingInWater.actions = new Action[2];

                // Entry 0 of every non-final node goes to Dead on CheckHP, ahead of the entry that
                // moves the ghost on.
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

        #region AI节点检查
        private bool CheckHP()
        {
            if (curHp <= 0)
                return true;
            return false;
        }
        private bool CheckReadyDistance()
        {
            if (distanceToPlayer <= alertRange)
                return true;
            return false;
        }
        private bool CheckAttackDistance()
        {
            if (distanceToPlayer <= attackRange)
                return true;
            return false;
        }
        private bool CheckCastSpellDistance()
        {
            // A cast happens only once distanceToPlayer is zero or below, which is later than the
            // attack animation triggered at attackRange.
            if (distanceToPlayer <= 0)
                return true;
            return false;
        }
        #endregion

        #region AI节点
        private void Die()
        {
            // The collider is turned off first so no further hits land during the step-back.
            cachedCollider.enabled = false;

            // Up to three hits gives a short step-back and ordinary death; more hits give a longer
            // step-back, then the explosion spell, a UI label, deactivation and the kill event.
            if (attackedTime <= 3)
            {
                StepBack(20, 0.2f, () =>
                {
                    OridinaryDeath();
                });
            }
            else
            {
                StepBack(30, 0.1f, () =>
                {
                    CastSpell(selfExpID, Level);
                    MessageExchanger.SendToUI("show_text=value:" + "Explosion" + ";color:white", GetCurrentCenterPosition());
                    Deactive();
                    TriggerKillEvent(this);
                });
            }
        }
        private void FindPlayer()
        {
            cachedAnimator.SetTrigger("FindPlayer");
        }
        private void AttackPlayer()
        {
            ShowAlert();
            cachedAnimator.SetTrigger("Attack");
        }
        private void CastSpellAttack()
        {
            CastSpell(attackSpellID, Level);
        }
        #endregion

        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            // Every call counts, including Kill, which also goes through here.
            attackedTime++;

            float origin = (float)curHp / (float)hp;

            curHp -= _damage;

            if (_isCritical)
                MessageExchanger.SendToUI("show_text=value:" + "Critical " + _damage + ";color:yellow;size:20", GetCurrentCenterPosition());
            else
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white", GetCurrentCenterPosition());

            // The Injured trigger is set even on a lethal hit.
            cachedAnimator.SetTrigger("Injured");

            if (curHp > 0)
            {
                float currentDIstance;
                
                // Distance ahead of the player; for an attacker that is not the Player it is taken
                // as 0, so the step-back equals attackRange.
                if (_attacker is Player)
                    currentDIstance = standingDistance - ((Player)_attacker).DistanceHasRan;
                else
                    currentDIstance = 0;

                // Example: attackRange 15 with the ghost 5 ahead gives a 10-unit step-back,
                // leaving it 15 ahead; the callback then puts the AI back at ReadyToAttack, which
                // attacks again once the player is within range.
                float stepDistance = attackRange - currentDIstance;
                if (attackedTime <= 3)
                {
                    StepBack(stepDistance, 0.1f, () =>
                    {
                        curAINode = ReadyToAttack;
                    });
                }
                else
                {
                    // A fourth non-lethal hit still kills: curHp is forced to 0 and no bar message
                    // is sent. CheckHP then routes to Die, which takes the explosion branch
                    // because attackedTime is above 3.
                    curHp = 0;
                    return true;
                }

                MessageExchanger.SendToUI("show_bloodline=" + origin + '_' + (float)curHp / (float)hp + '_' + -5f, cachedTransform);
                return false;
            }
            else
            {
                MessageExchanger.SendToUI("show_bloodline=" + origin + "_0_" + -5f, cachedTransform);
                return true;
            }
        }
    }
}
