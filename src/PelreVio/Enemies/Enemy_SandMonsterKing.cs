/*
 * Runs a boss that stays hidden until the game state is BossCombating, then chases along the
 * ground track. It casts skill-table entries on a cdTime timer and places summoned monsters beside
 * itself by road index. Each time health falls to the next third, it is beaten back and resumes
 * faster with a shorter cooldown. Reaching the distance threshold casts a crash spell, and a
 * player death makes it stop and laugh until combat resumes. Die restores its speeds, slows time
 * and schedules camera restore, experience and deactivation. OnSpellTableDone, StopAttackInvoke
 * and animation event 4 all build the timer name "Attack"+GetHashCode(), so it must be built the
 * same way in each.
 */
namespace PelreVio.Enemies
{
    using UnityEngine;
    using Incoming.Tools;
    using Incoming.AIExtension;
    using DarkTonic.MasterAudio;
    public sealed class Enemy_SandMonsterKing : Boss
    {
        #region 序列化字段
        /// <summary>
        /// Spell cast by CrashPlayer when the chase reaches the player; read from
        /// otherProerties[3].
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private int crashPlayerSpellID;
        [SerializeField]
        [HideInInspector]
        private int summonMonsterSpellID;
        [SerializeField]
        [HideInInspector]
        private int summon3xWaveSpellID;
        [SerializeField]
        [HideInInspector]
        private int summon1xWaveSpellID;
        /// <summary>
        /// Copy of escapingSpeed taken in SetAttributes; Die restores escapingSpeed from it because
        /// ContinueChasing keeps raising it.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float originalEscapingSpeed;
        /// <summary>
        /// Added to Player.originalSpeed to give the chase speed; each beat-back raises it by
        /// escapingSpeedAdd.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float escapingSpeed;
        [SerializeField]
        [HideInInspector]
        private float escapingSpeedAdd;
        /// <summary>
        /// Holds the starting cdTime (set in SetAttributes) so Die can restore cdTime.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float originalAttackSpeed;
        /// <summary>
        /// Taken off cdTime per beat-back: cdTime 3 and 0.5 give 2.5, then 2.0.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float attackSpeedAdd;
        /// <summary>
        /// Delay OnSpellTableDone waits before starting the next skill-table entry.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float cdTime;
        [SerializeField]
        [HideInInspector]
        private int deadSpellID;
        [SerializeField]
        private AudioClip clip_hitGround;
        #endregion

        #region 私有成员
        /// <summary>
        /// Health at which the next beat-back fires. It starts at two-thirds of curHp, drops by
        /// hp/3 each time, and never goes below 0.
        /// </summary>
        private int nextBeatBackHealth;
        /// <summary>
        /// Road index of the spell being cast, kept because OnSummondEnemy receives only the enemy.
        /// </summary>
        private int roadIndexCached;
        #endregion

        #region 各种节点
        private BasicAINode Hiding = new BasicAINode();
        private BasicAINode ChasingPlayer = new BasicAINode();
        private BasicAINode LaughtAtPlayer = new BasicAINode();
        private BasicAINode BeatBack = new BasicAINode();
        private BasicAINode Dead = new BasicAINode();
        private BasicAINode ChasedUp = new BasicAINode();
        #endregion

        #region 重写的方法
        private void OnAnimationEvent_HitGround()
        {
            AudioSource.PlayClipAtPoint(clip_hitGround, cachedTransform.position, .7f);
        }
        /// <summary>
        /// Reads ten otherProerties entries in fixed order: summon, 3x wave, 1x wave and crash
        /// spells, escape speed, escape add, cooldown, cooldown add, death spell and skill-table
        /// path. The escape speed and cooldown are also copied into the original fields that Die
        /// restores from.
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            summonMonsterSpellID = int.Parse(_info.otherProerties[0]);
            summon3xWaveSpellID = int.Parse(_info.otherProerties[1]);
            summon1xWaveSpellID = int.Parse(_info.otherProerties[2]);
            crashPlayerSpellID = int.Parse(_info.otherProerties[3]);
            escapingSpeed = float.Parse(_info.otherProerties[4], System.Globalization.CultureInfo.InvariantCulture);
            originalEscapingSpeed = escapingSpeed;
            escapingSpeedAdd = float.Parse(_info.otherProerties[5], System.Globalization.CultureInfo.InvariantCulture);
            cdTime = float.Parse(_info.otherProerties[6], System.Globalization.CultureInfo.InvariantCulture);
            originalAttackSpeed = cdTime;
            attackSpeedAdd = float.Parse(_info.otherProerties[7], System.Globalization.CultureInfo.InvariantCulture);
            deadSpellID = int.Parse(_info.otherProerties[8]);
            pathOfTable = _info.otherProerties[9];
        }
        /// <summary>
        /// Removes any pending attack timer first, so only one is queued under the name. After
        /// cdTime it runs a random entry between 0 and combatNodes.Length-1, also passing the
        /// finished index to GetRandomValue.
        /// </summary>
        protected override void OnSpellTableDone(int _doneSubTableIndex)
        {
            string _timerName = "Attack" + GetHashCode();
            if (InvokeController.IsCalling(_timerName)) { InvokeController.RemoveCall(_timerName); }
            InvokeController.Call(
                _timerName,
                cdTime,
                () =>
                {
                    DoAsSkillTableSaid(Math.GetRandomValue(0, loadedSkillTable.combatNodes.Length - 1, _doneSubTableIndex));
                }
                );
        }
        /// <summary>
        /// OnSummondEnemy is subscribed only around CastSpell, so it handles only summons raised
        /// while this cast runs. roadIndexCached is set first because the handler reads it.
        /// </summary>
        protected override void DoThisSpell(int _spellID, int _roadIndex)
        {
            roadIndexCached = _roadIndex;
            cacheAnimator.SetTrigger("OnSummon");
            SpellNode.OnEnemyWasSummonedBySpell += OnSummondEnemy;
            CastSpell(_spellID, Level);
            SpellNode.OnEnemyWasSummonedBySpell -= OnSummondEnemy;
        }
        /// <summary>
        /// Enemies that don't implement IEnemySummoned are left alone. Others are offset 6 units
        /// per road index along the boss's local x (index 2 gives (12,0,0), turned into world
        /// space). They get the boss rotation and a standingDistance 2 past AtDistance, then
        /// receive the index and boss speed through SetByMaster before being activated and alerted.
        /// </summary>
        private void OnSummondEnemy(Enemy _monster)
        {
            IEnemySummoned _summonedMonster = _monster as IEnemySummoned;
            if (_summonedMonster != null)
            {
                int _index = roadIndexCached;
                _monster.offset = new Vector3(_index * 6f, 0f, 0f);
                _monster.cachedTransform.position = cachedTransform.TransformPoint(_monster.offset);
                _monster.cachedTransform.rotation = cachedTransform.rotation;
                _monster.standingDistance = AtDistance + 2f;

                _summonedMonster.SetByMaster(_index, speed);
                _monster.Active();
                _monster.ShowAlert();
            }
        }

        /// <summary>
        /// The three summon spells get 10 and the death and crash spells 1; UnRegist releases the
        /// same five IDs.
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[summonMonsterSpellID].Regist(10);
            PELVITIXContainer.instance.spellList[summon1xWaveSpellID].Regist(10);
            PELVITIXContainer.instance.spellList[summon3xWaveSpellID].Regist(10);
            PELVITIXContainer.instance.spellList[deadSpellID].Regist(1);
            PELVITIXContainer.instance.spellList[crashPlayerSpellID].Regist(1);
        }
        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[summonMonsterSpellID].UnRegist();
            PELVITIXContainer.instance.spellList[summon1xWaveSpellID].UnRegist();
            PELVITIXContainer.instance.spellList[summon3xWaveSpellID].UnRegist();
            PELVITIXContainer.instance.spellList[crashPlayerSpellID].UnRegist();
            PELVITIXContainer.instance.spellList[deadSpellID].UnRegist();
        }
        /// <summary>
        /// Sinks the boss 20 units, and GoFight lifts it by the same 20. The skill table comes from
        /// the path read in SetAttributes.
        /// </summary>
        public override void Active()
        {
            base.Active();
            cacheAnimator.SetBool("IsAlive", true);
            cachedTransform.position -= new Vector3(0, 20f, 0);
            LoadSkillTable(pathOfTable);
        }
        /// <summary>
        /// Runs after base.ResetAttribute, so it uses the refreshed curHp; integer math gives 300 *
        /// 2 / 3 = 200.
        /// </summary>
        protected override void ResetAttribute()
        {
            base.ResetAttribute();
            nextBeatBackHealth = curHp * 2 / 3;
        }
        /// <summary>
        /// Shows the damage number itself, then calls base.GetInjured without the critical flag.
        /// Only a surviving hit triggers OnInjured, and the base result is returned either way.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            if (_isCritical)
            {
                MessageExchanger.SendToUI("show_text=value:" + ("Critical " + _damage) + ";color:yellow;size:20", GetCurrentCenterPosition());
            }
            else
            {
                MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white", GetCurrentCenterPosition());
            }
            if (!base.GetInjured(_damage, _attacker))
            {
                cacheAnimator.SetTrigger("OnInjured");
                return false;
            }
            else { return true; }

        }
        /// <summary>
        /// The graph is wired once, while curAINode is null; every call resets the active node to
        /// Hiding.
        /// </summary>
        protected override void InitAI()
        {
            if (curAINode == null)
            {
                #region 埋伏阶段
                Hiding.targets = new BasicAINode[] { ChasingPlayer };
                Hiding.conditions = new Predicate[][]
                    {
                    new Predicate[]{CheckGoFight }
                    };
                Hiding.actions = new System.Action[]
                    {
                    GoFight
                    };
                #endregion
                #region 追逐阶段
                // Chase transitions: player dead leads to laughing, hp at or below 0 to Dead, the
                // next third reached to BeatBack, and the distance check to ChasedUp. CheckHp1
                // lowers its threshold and CheckDistance1 moves the boss whenever they run, so
                // these predicates are not pure checks.
                ChasingPlayer.targets = new BasicAINode[] { LaughtAtPlayer, Dead, BeatBack, ChasedUp };
                ChasingPlayer.conditions = new Predicate[][]
                    {
                    new Predicate[]{ CheckState1 },
                    new Predicate[]{CheckHp2 },
                    new Predicate[]{CheckHp1 },
                    new Predicate[]{ CheckDistance1 }
                    };
                ChasingPlayer.actions = new System.Action[]
                    {
                    LaughAtPlayer,
                    Die,
                    Beated,                   
                    CrashPlayer
                    };
                #endregion
                #region 嘲笑阶段
                LaughtAtPlayer.targets = new BasicAINode[] { ChasingPlayer };
                LaughtAtPlayer.conditions = new Predicate[][] { new Predicate[] { CheckState2 } };
                LaughtAtPlayer.actions = new System.Action[]
                    {
                    ContinueChasing2
                    };
                #endregion
                #region 被冲开阶段
                BeatBack.targets = new BasicAINode[] { ChasingPlayer };
                // Always holds here until the stepBack tween from Beated finishes, then chasing
                // resumes.
                BeatBack.conditions = new Predicate[][] { new Predicate[] { Always } };
                BeatBack.actions = new System.Action[]
                    {
                    ContinueChasing
                    };
                #endregion
                #region 已经死亡阶段
                Dead.targets = new BasicAINode[0];
                Dead.conditions = new Predicate[0][];
                Dead.actions = new System.Action[0];
                #endregion
                #region 玩家追击阶段
                // After the crash, the boss goes to laughing once no push-back is playing.
                ChasedUp.targets = new BasicAINode[] { LaughtAtPlayer };
                ChasedUp.conditions = new Predicate[][]
                    {
                    new Predicate[]{Always  }
                    };
                ChasedUp.actions = new System.Action[]
                    {
                    LaughAtPlayerDelayed
                    };
                #endregion
            }
            curAINode = Hiding;
        }
        #endregion

        #region 节点对应方法
        #region 埋伏
        private bool CheckGoFight()
        {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
            {
                return true;
            }
            else { return false; }
        }
        #endregion
        #region 追击
        private bool CheckState1()
        {
            if (GameStateController.instance.currentGameState == GameState.PlayerDead)
            {
                return true;
            }
            else { return false; }
        }
        private bool CheckHp2()
        {
            if (curHp <= 0)
            {
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// Example with hp and starting curHp both 300: the threshold is 200, then 100, then 0. A
        /// hit skipping two thresholds lowers it one step per true result, so the next check fires
        /// again. Once the threshold is 0, curHp 0 meets both this and CheckHp2.
        /// </summary>
        private bool CheckHp1()
        {
            if (curHp <= nextBeatBackHealth)
            {
                nextBeatBackHealth -= (hp / 3);
                nextBeatBackHealth = Mathf.Max(0, nextBeatBackHealth);
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// This is also the movement step. Unless the stepBack tween is playing, it advances
        /// standingDistance by speed*deltaTime (speed 12 at 0.02 s adds 0.24) and snaps the boss to
        /// that ground point. It returns true once distanceToPlayer is -10 or more.
        /// </summary>
        private bool CheckDistance1()
        {
            if (stepBack != null && stepBack.IsPlaying()) { return false; }
            standingDistance += speed * Time.deltaTime;
            Vector3 _trueHitPoint;
            GroundController.instance.GetCurrentGroundCube(standingDistance).GetPositionForNonePlayer(standingDistance, out _trueHitPoint);
            cachedTransform.position = _trueHitPoint;

            if (distanceToPlayer >= -10f)
            {
                return true;
            }
            else { return false; }
        }
        #endregion
        #region 嘲笑
        /// <summary>
        /// False while the stepBack tween plays, true otherwise.
        /// </summary>
        private bool Always()
        {
            if (stepBack != null && stepBack.IsPlaying()) { return false; }
            else { return true; }
        }
        private bool CheckState2()
        {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
            {
                return true;
            }
            else { return false; }
        }
        #endregion
        #endregion

        #region 动作方法
        #region 公用
        /// <summary>
        /// Lifts the boss back up 20 units after 0.01 s, undoing the drop in Active. Speed is set
        /// before base.GoFight runs. Left and right input stay inverted until Die's camera restore
        /// switches them back.
        /// </summary>
        public override void GoFight()
        {
            InvokeController.Call("delayAppear" + GetHashCode().ToString(), .01f, () => cachedTransform.position += new Vector3(0, 20f, 0));
            speed = Player.originalSpeed + escapingSpeed;
            cachedCollider.enabled = true;

            base.GoFight();

            MasterAudio.FireCustomEvent("OnBossIn", Vector3.zero);
            InputController.instance.shouldInverseLeftAndRight = true;
            cacheAnimator.SetTrigger("OnEnter");
        }
        /// <summary>
        /// Stops moving and cancels the skill table and pending attack; ContinueChasing2 restarts
        /// them.
        /// </summary>
        private void LaughAtPlayer()
        {
            speed = 0f;
            cacheAnimator.SetBool("IsPlayerAlive", false);
            StopDoingSkillTable();
            StopAttackInvoke();
        }
        /// <summary>
        /// Restores cdTime and escapingSpeed so a later fight starts from the base values.
        /// Animator.Update(0) applies IsAlive=false at once, so GetNextAnimatorStateInfo(1) returns
        /// that transition's length. The timers are keyed to that length: time scale back to 1 at
        /// +0.1, input and camera at +2, experience, Deactive and the kill event at +3.
        /// </summary>
        private void Die()
        {
            cachedCollider.enabled = false;
            cdTime = originalAttackSpeed;
            escapingSpeed = originalEscapingSpeed;
            {
                StopDoingSkillTable();
                StopAttackInvoke();
            }
            isBossDead = true;
            isBossReadyToFight = false;
            speed = 0f;

            cacheAnimator.SetBool("IsAlive", false);
            cacheAnimator.Update(0f);

            CastSpell(deadSpellID, 0);

            MasterAudio.FireCustomEvent("OnBossOut", Vector3.zero);
            AnimatorStateInfo _info = cacheAnimator.GetNextAnimatorStateInfo(1);
            float _time = _info.length;

            TimeController.instance.ChangeTimeScale(.4f);
            InvokeController.Call("RestoreTime" + GetHashCode(), _time + .1f, () => TimeController.instance.ChangeTimeScale(1f));
            InvokeController.Call("RestoreCamera" + GetHashCode(), _time + 2f, () =>
                {
                    InputController.instance.shouldInverseLeftAndRight = false;
                    CameraController.instance.CurrentStatesIndex = CameraController.GetStatesIndex(0, GroundController.instance.curStarID);
                });
            InvokeController.Call("ExitBoss", _time + 3f, () =>
                                {
                                    isBossDead = false;
                                    Player.instance.GainExp(PELVITIXContainer.instance.enemyList[id].exp, GetCurrentCenterPosition());
                                    Deactive();
                                    TriggerKillEvent(this);
                                });
        }
        /// <summary>
        /// Stops attacks and movement, then calls StepBack(-50, 0.5) with the extra vector (-80,
        /// -5); the BeatBack node waits on Always until it ends.
        /// </summary>
        private void Beated()
        {

            StopDoingSkillTable();
            StopAttackInvoke();
            speed = 0f;

            base.StepBack(-50f, .5f, null, new Vector2(-80f, -5f));
        }
        private void CrashPlayer()
        {
            speed = 0f;
            CastSpell(crashPlayerSpellID, Level);
            StopDoingSkillTable();
            StopAttackInvoke();
        }


        /// <summary>
        /// Resumes from laughing at the current escapingSpeed without raising it, restarting the
        /// skill table at entry 0.
        /// </summary>
        private void ContinueChasing2()
        {
            speed = Player.originalSpeed + escapingSpeed;
            cacheAnimator.SetBool("IsPlayerAlive", true);
            DoAsSkillTableSaid(0);
        }

        /// <summary>
        /// Example: escapingSpeed 2, add 1, cdTime 3 and attackSpeedAdd 0.5 give originalSpeed+3
        /// and a cooldown of 2.5 after the first beat-back.
        /// </summary>
        private void ContinueChasing()
        {
            escapingSpeed += escapingSpeedAdd;
            cdTime -= attackSpeedAdd;
            speed = Player.originalSpeed + escapingSpeed;
            DoAsSkillTableSaid(0);
        }
        /// <summary>
        /// Only sets the animator bool after 1 s; speed stays as CrashPlayer left it.
        /// </summary>
        private void LaughAtPlayerDelayed()
        {
            InvokeController.Call("Laugh" + GetHashCode().ToString(), 1f, () =>
                        {
                            cacheAnimator.SetBool("IsPlayerAlive", false);
                        });
        }



        #endregion


        /// <summary>
        /// Same ground lookup as CheckDistance1, but jumps straight to the given distance.
        /// </summary>
        private void GoToPosition(float _targetDistance)
        {
            standingDistance = _targetDistance;
            Vector3 _trueHitPoint;
            GroundController.instance.GetCurrentGroundCube(standingDistance).GetPositionForNonePlayer(standingDistance, out _trueHitPoint);
            transform.position = _trueHitPoint;
        }
        public override void CameoutSetting()
        {
            base.CameoutSetting();
            CameraController.instance.CurrentStatesIndex = CameraController.CameraStatesIndex.Star1BossLookBack;
        }

        /// <summary>
        /// Removes the shared attack timer if it is pending, so no queued skill-table entry fires.
        /// </summary>
        private void StopAttackInvoke()
        {
            string _timerName = "Attack" + GetHashCode();
            if (InvokeController.IsCalling(_timerName)) { InvokeController.RemoveCall(_timerName); }
        }

        /// <summary>
        /// Animation events pass a step: 0 shakes the camera. Steps 1, 3 and 5 ease time scale to
        /// 0.1 over 0.1 s, and steps 2, 4 and 6 ease it back to 1 over 0.1, 1 and 2 s. Step 4 also
        /// queues entry 0 of the skill table 2 s later under the shared attack timer name; other
        /// values do nothing.
        /// </summary>
        public override void OnCameoutOriDieAnimationEvent(int _param)
        {
            switch (_param)
            {
                case 0:
                    {
                        CameraController.instance.Shake(ref CameraController.EarthQuake);
                    }
                    break;
                case 1:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(.1f, .1f);
                    }
                    break;
                case 2:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(1f, .1f);
                    }
                    break;
                case 3:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(.1f, .1f);
                    }
                    break;
                case 4:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(1f, 1f);
                        InvokeController.Call("Attack" + GetHashCode(), 2f, () => DoAsSkillTableSaid(0), true);
                    }
                    break;
                case 5:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(.1f, .1f);
                    }
                    break;
                case 6:
                    {
                        TimeController.instance.ChangeTimeScaleSmoothly(1f, 2f);
                    }
                    break;
            }
        }
        #endregion
    }
}
