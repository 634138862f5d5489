/*
 * Drives a buried enemy through a small graph of AI nodes. It waits underground until the player
 * is within alertRange, then readies an attack inside attackRange. At distance 0 or below it casts
 * its spell and schedules its own Deactive one second later; if the player then gets 5 or more
 * away, that timer is cancelled and the enemy returns to readiness. GetInjured counts hits, pushes
 * the monster back and sends it to ReadyToAttack. A fourth hit that doesn't kill zeroes its health
 * instead, so CheckHP leads to Die, which then picks the self-explosion ending over the ordinary
 * death. Regist and UnRegist work on the same two spell IDs that SetAttributes reads from the
 * enemy data.
 */
namespace PelreVio.Enemies
{
    using DG.Tweening;
    using UnityEngine;

    public sealed class Enemy_SandMonster : Enemy
    {

        #region 序列化字段
        /// <summary>
        /// Distance at or below which CheckDistance1 lets the monster surface; read from
        /// otherProerties[1] in SetAttributes.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float alertRange;
        /// <summary>
        /// Distance at or below which CheckDistance2 starts the attack; GetInjured also uses it to
        /// work out the push-back amount.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float attackRange;
        /// <summary>
        /// Attack spell cast by CastSpellAttack; read from otherProerties[0].
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private int spellID;
        /// <summary>
        /// Spell cast by the explosion ending in Die; read from otherProerties[3].
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private int selfExpID;
        #region 音效、动画
        [SerializeField]
        private Animation cachedAnimation;
        [SerializeField]
        private AudioClip clip_injured;
        [SerializeField]
        private AudioClip clip_attack;
        #endregion
        #endregion


        #region 各种节点
        /// <summary>
        /// In each node, entry i of targets, conditions and actions describes one transition;
        /// InitAI fills them and curAINode holds the active node.
        /// </summary>
        private Incoming.AIExtension.BasicAINode StayUnderGround = new Incoming.AIExtension.BasicAINode();
        private Incoming.AIExtension.BasicAINode ReadyToAttack = new Incoming.AIExtension.BasicAINode();
        private Incoming.AIExtension.BasicAINode Dead = new Incoming.AIExtension.BasicAINode();
        private Incoming.AIExtension.BasicAINode TryAttack = new Incoming.AIExtension.BasicAINode();
        private Incoming.AIExtension.BasicAINode Pass = new Incoming.AIExtension.BasicAINode();
        #endregion

        #region 重写的方法
        /// <summary>
        /// Returns true only when this hit takes curHp to 0 or below; a surviving hit returns
        /// false, even on the fourth hit that zeroes curHp.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            // Counted before the health check, so the first hit makes it 1. Non-lethal hits 1 to 3
            // push the monster back, and the fourth zeroes curHp.
            attackedTime++;
            AudioSource.PlayClipAtPoint(clip_injured, cachedTransform.position, .35f);
            
            // Taken before subtracting so the bloodline message can show the move from the old
            // fraction to the new one: hp 100, curHp 80 and damage 30 send 0.8 then 0.5.
            float _oldLifePercent = (float)curHp / hp;
            curHp -= _damage;

            if (_isCritical)
            {
                MessageExchanger.SendToUI("show_text=value:" + ("Critical " + _damage) + ";color:yellow;size:20", GetCurrentCenterPosition());
            }
            else
            {
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white", GetCurrentCenterPosition());
            }

            if (curHp > 0)
            {
                cachedAnimation.Play("Injured");
                float _currentStandingDistance;
                if (_attacker is Player)
                {
                    // The gap is standingDistance minus the player's DistanceHasRan; any attacker
                    // that is not the Player counts as a gap of 0.
                    _currentStandingDistance = standingDistance - ((Player)_attacker).DistanceHasRan;
                }
                else { _currentStandingDistance = 0; }

                // Example: attackRange 8 and a gap of 3 give a StepBack of 5.
                float _dis = attackRange - _currentStandingDistance;
                if (attackedTime <= 3)
                {
                    // When the push-back ends, the callback forces the AI into ReadyToAttack,
                    // whichever node was active.
                    StepBack(_dis, .1f, () =>
                    {
                        curAINode = ReadyToAttack;
                    });
                }
                else
                {
                    // Fourth non-lethal hit: health is zeroed with no bloodline update and false
                    // is returned. On the next check CheckHP routes to Die, where attackedTime
                    // above 3 selects the explosion.
                    curHp = 0;
                    return false;
                }
                MessageExchanger.SendToUI("show_bloodline=" + _oldLifePercent + '_' + ((float)curHp / hp) + "_-5.0", cachedTransform);
                return false;
            }
            else
            {
                MessageExchanger.SendToUI("show_bloodline=" + _oldLifePercent + '_' + ((float)curHp / hp) + "_-5.0", cachedTransform);
                return true;
            }
        }

        /// <summary>
        /// Passes the values 10 and 2 for the two spells; spellID and selfExpID must already be set
        /// by SetAttributes.
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[spellID].Regist(10);
            PELVITIXContainer.instance.spellList[selfExpID].Regist(2);
        }

        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[spellID].UnRegist();
            PELVITIXContainer.instance.spellList[selfExpID].UnRegist();
        }

        public override void Active()
        {
            base.Active();
            cachedAnimation.Play("Idle");
        }
        /// <summary>
        /// Reads four otherProerties entries in fixed order: attack spell, alert range, attack
        /// range, explosion spell. Floats are parsed with the invariant culture, so "2.5" works
        /// under any locale; too few entries or non-numeric text throws.
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            spellID = int.Parse(_info.otherProerties[0]);
            alertRange = float.Parse(_info.otherProerties[1], System.Globalization.CultureInfo.InvariantCulture);
            attackRange = float.Parse(_info.otherProerties[2], System.Globalization.CultureInfo.InvariantCulture);
            selfExpID = int.Parse(_info.otherProerties[3]);
        }

        /// <summary>
        /// Goes through GetInjured with the full max hp as damage and the player as attacker, so it
        /// also counts a hit, plays the sound and shows the number.
        /// </summary>
        public override void Kill()
        {
            GetInjured(hp, Player.instance);
        }
        /// <summary>
        /// The graph is wired only on the first call, while curAINode is still null; later calls
        /// keep that wiring and only reset the active node to StayUnderGround.
        /// </summary>
        protected override void InitAI()
        {
            if (curAINode == null)
            {
                #region 埋伏阶段
                StayUnderGround.targets = new Incoming.AIExtension.BasicAINode[]
                    {
                    ReadyToAttack,
                    Dead
                    };
                StayUnderGround.conditions = new Incoming.AIExtension.Predicate[][]
                    {
                    new Incoming.AIExtension.Predicate[] { CheckDistance1 },
                    new Incoming.AIExtension.Predicate[] { CheckHP },
                    };
                StayUnderGround.actions = new System.Action[]
                    {
                    PlayAnimation1,
                    Die
                    };
                #endregion

                #region 蓄势待发阶段
                ReadyToAttack.targets = new Incoming.AIExtension.BasicAINode[]
                    {
                    Dead,
                    TryAttack
                    };
                ReadyToAttack.conditions = new Incoming.AIExtension.Predicate[][]
                    {
                    new Incoming.AIExtension.Predicate[] { CheckHP },
                    new Incoming.AIExtension.Predicate[] { CheckDistance2 }
                    };
                ReadyToAttack.actions = new System.Action[]
                    {
                    Die,
                    PlayAnimation2
                    };
                #endregion

                #region 已死亡阶段
                // Dead has no transitions, so it is the final node.
                Dead.targets = new Incoming.AIExtension.BasicAINode[0];
                Dead.conditions = new Incoming.AIExtension.Predicate[0][];
                Dead.actions = new System.Action[0];
                #endregion

                #region 施法阶段
                TryAttack.targets = new Incoming.AIExtension.BasicAINode[]
                    {
                    Dead,
                    Pass
                    };
                TryAttack.conditions = new Incoming.AIExtension.Predicate[][]
                    {
                    new Incoming.AIExtension.Predicate[] { CheckHP },
                    new Incoming.AIExtension.Predicate[] { CheckDistance3 },
                    };
                TryAttack.actions = new System.Action[]
                    {
                    Die,
                    CastSpellAttack
                    };
                #endregion

                #region 玩家离开阶段
                // Reached after the spell is cast; its one way out is back to ReadyToAttack once
                // the player is 5 or more away.
                Pass.targets = new Incoming.AIExtension.BasicAINode[]
                    {
                    ReadyToAttack
                    };
                Pass.conditions = new Incoming.AIExtension.Predicate[][]
                    {
                    new Incoming.AIExtension.Predicate[]{ CheckDistance4 }
                    };
                Pass.actions = new System.Action[]
                    {
                    CancelDeactive
                    };
                #endregion
            }
            curAINode = StayUnderGround;
        }
        #endregion

        #region 节点对应方法
        #region 埋伏阶段
        private bool CheckDistance1()
        {
            if (distanceToPlayer <= alertRange)
            {
                return true;
            }
            else { return false; }
        }
        private bool CheckHP()
        {
            if (curHp <= 0)
            {
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// The collider is enabled here, on surfacing; Die and CastSpellAttack disable it again.
        /// </summary>
        private void PlayAnimation1()
        {
            cachedAnimation.Play("FindYou");
            cachedCollider.enabled = true;
        }
        /// <summary>
        /// Disables the collider, then chooses the ending by attackedTime. Up to 3 hits:
        /// StepBack(20, 0.2) into OridinaryDeath. More hits: StepBack(30, 0.1), then the explosion
        /// spell, an "Explosion" label, Deactive and the kill event.
        /// </summary>
        private void Die()
        {
            cachedCollider.enabled = false;
            if (attackedTime <= 3)
            {
                StepBack(20f, .2f, OridinaryDeath);
            }
            else
            {
                StepBack(30f, .1f, () =>
                {
                    CastSpell(selfExpID, Level);
                    MessageExchanger.SendToUI("show_text=value:" + "Explosion" + ";color:white", GetCurrentCenterPosition());
                    Deactive();
                    TriggerKillEvent(this);
                });
            }
        }
        #endregion
        #region 蓄势待发阶段
        private bool CheckDistance2()
        {
            if (distanceToPlayer <= attackRange)
            {
                return true;
            }
            else { return false; }
        }
        private void PlayAnimation2()
        {
            cachedAnimation.Play("Attack");
            ShowAlert();
        }
        #endregion
        #region 施法阶段
        private bool CheckDistance3()
        {
            // True only when distanceToPlayer is 0 or below.
            if (distanceToPlayer <= 0)
            {
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// The timer name includes GetHashCode, so each instance has its own Deactive timer;
        /// CancelDeactive removes it by the same string, so the two must stay identical.
        /// </summary>
        private void CastSpellAttack()
        {
            CastSpell(spellID, Level);
            cachedCollider.enabled = false;
            InvokeController.Call("Deactive" + GetHashCode().ToString(), 1f, () => Deactive());
        }
        #endregion
        #region 玩家离开阶段
        /// <summary>
        /// Threshold for leaving Pass: at 5 or more the pending Deactive is cancelled and the
        /// monster goes back to ReadyToAttack.
        /// </summary>
        private bool CheckDistance4()
        {
            if (distanceToPlayer >= 5)
            {
                return true;
            }
            else { return false; }
        }
        private void CancelDeactive()
        {
            cachedAnimation.Play("FindYou");
            InvokeController.RemoveCall("Deactive" + GetHashCode().ToString());
        }
        #endregion
        #endregion
    }
}
