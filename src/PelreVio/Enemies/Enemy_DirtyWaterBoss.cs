/*
 * Runs a boss that stays ahead of the runner on the ground track and fires mud jets or summons mud
 * enemies from a loaded skill table. SetAttributes reads its spell IDs and tuning from the enemy
 * row, Regist and UnRegist reserve and release those spells, and Active hides the boss, starts its
 * AI at the hiding node and loads the skill table. Each finished sub-table makes OnSpellTableDone
 * queue the next pick, and DoThisSpell sends each spell either to a jet or to Summon, whose
 * spawned enemy is placed by the summon-event handler. The AI predicates also move the boss on
 * each poll, and Action3 plays out the death, the drops and the exit.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Incoming.AIExtension;
using Incoming.Tools;
using System;
using UnityEngine;

namespace PelreVio.Enemies
{
    public class Enemy_DirtyWaterBoss : Boss
    {
        // 喷泥沼技能
        [HideInInspector, SerializeField]
        protected int jetMudSpell;
        // 召唤泥沼技能
        [HideInInspector, SerializeField]
        protected int summonMudSpell;
        // 召唤泥沼距离
        [HideInInspector, SerializeField]
        protected int summonMudDis;
        // 召唤泥沼CD
        [HideInInspector, SerializeField]
        protected float summonMudCd;
        // 逃跑速度
        [HideInInspector, SerializeField]
        protected float escapingSpeed;
        /// <summary>
        /// Seconds the boss stays catchable after the runner reaches it. Action4 loads this into
        /// timer and CheckTimer counts it down.
        /// </summary>
        [HideInInspector, SerializeField]
        protected float weakTime;
        // 死亡技能
        [HideInInspector, SerializeField]
        protected int deadSpellID;
        // 召唤泥沼人偶编号
        [HideInInspector, SerializeField]
        protected int summonGreenID;
        // 召唤泥沼人偶编号
        [HideInInspector, SerializeField]
        protected int summonRedID;
        // MudSpell在技能表的结束index
        [HideInInspector, SerializeField]
        protected int mudSpellTableEndIndex;
        // 虚弱计时器
        protected float timer;

        /// <summary>
        /// Road index of the summon being cast. DoThisSpell stores it just before Summon so the
        /// summon-event handler can turn it into a sideways offset.
        /// </summary>
        protected int roadIndexCache;

        /// <summary>
        /// AI states. InitAI links them into a graph, and Hiding is the node every activation
        /// starts from.
        /// </summary>
        protected BasicAINode
            Escaping = new BasicAINode(),
            LaughAtPlayer = new BasicAINode(),
            Approached = new BasicAINode(),
            Dead = new BasicAINode(),
            Hiding = new BasicAINode();
        
        /// <summary>
        /// Reads tuning from fixed positions 0 to 10 of otherProerties, so the enemy row must list
        /// the values in this order. A missing entry or unparsable text throws. Floats use the
        /// invariant culture, so a value like 1.5 reads the same under every system locale.
        /// Position 7 is the skill table path that Active later loads.
        /// </summary>
        protected override void SetAttributes(int _level, PELVITIXNode_Enemy _info)
        {
            base.SetAttributes(_level, _info);
            jetMudSpell = int.Parse(_info.otherProerties[0]);
            summonMudSpell = int.Parse(_info.otherProerties[1]);
            summonMudDis = int.Parse(_info.otherProerties[2]);
            summonMudCd = float.Parse(_info.otherProerties[3], System.Globalization.CultureInfo.InvariantCulture);
            escapingSpeed = float.Parse(_info.otherProerties[4], System.Globalization.CultureInfo.InvariantCulture);
            weakTime = float.Parse(_info.otherProerties[5], System.Globalization.CultureInfo.InvariantCulture);
            deadSpellID = int.Parse(_info.otherProerties[6]);
            pathOfTable = _info.otherProerties[7];
            mudSpellTableEndIndex = int.Parse(_info.otherProerties[8]);
            summonGreenID = int.Parse(_info.otherProerties[9]);
            summonRedID = int.Parse(_info.otherProerties[10]);
        }

        /// <summary>
        /// Registers each spell this boss can cast, each with its own Regist argument. UnRegist
        /// must release the same five IDs.
        /// </summary>
        public override void Regist()
        {
            PELVITIXContainer.instance.spellList[jetMudSpell].Regist(10);
            PELVITIXContainer.instance.spellList[summonMudSpell].Regist(20);
            PELVITIXContainer.instance.spellList[summonGreenID].Regist(20);
            PELVITIXContainer.instance.spellList[summonRedID].Regist(20);
            PELVITIXContainer.instance.spellList[deadSpellID].Regist(1);
        }

        public override void UnRegist()
        {
            PELVITIXContainer.instance.spellList[jetMudSpell].UnRegist();
            PELVITIXContainer.instance.spellList[summonMudSpell].UnRegist();
            PELVITIXContainer.instance.spellList[summonGreenID].UnRegist();
            PELVITIXContainer.instance.spellList[summonRedID].UnRegist();
            PELVITIXContainer.instance.spellList[deadSpellID].UnRegist();
        }

        public override void Active()
        {
            base.Active();
            // Window ahead of the runner, 5 to 70 units, that CheckDistance and CheckTimer clamp
            // standingDistance into.
            safeRange.x = 5;
            safeRange.y = 70;
            InitAI();
            cacheAnimator.SetBool("IsAlive", true);
            // Sinks the boss 20 units so it stays out of view until Action0 raises it by the same
            // 20 on entry.
            cachedTransform.position -= new Vector3(0, 20, 0);

            LoadSkillTable(pathOfTable);
        }

        protected override void OnSpellTableDone(int _doneSubTableIndex)
        {
            base.OnSpellTableDone(_doneSubTableIndex);
            // The key mixes in GetHashCode so each boss instance has its own pending attack, and
            // removing an earlier call first leaves at most one pick queued under it.
            // StopAttackInvoke builds the same key.
            string key = "Attack" + GetHashCode();
            if (InvokeController.IsCalling(key))
            {
                InvokeController.RemoveCall(key);
            }
            
            // Close to the runner it picks a mud jet from sub-tables 0..mudSpellTableEndIndex;
            // farther it picks a summon from the rest. The third argument to GetRandomValue is the
            // sub-table that just finished.
            if (distanceToPlayer < summonMudDis)
            {
                // 发动攻击
                InvokeController.Call(key, summonMudCd, () =>
                {
                    // 选择喷涌泥浆 0 ~ mudSpellTableEndIndex
                    DoAsSkillTableSaid(Incoming.Tools.Math.GetRandomValue(0, mudSpellTableEndIndex, _doneSubTableIndex));
                });
            }
            else
            {
                // Example: with mudSpellTableEndIndex 2 and five sub-tables, the near branch draws
                // from 0 to 2 and this branch from 3 to 4, each after a wait of summonMudCd.
                InvokeController.Call(key, summonMudCd, () =>
                {
                    // 选择召唤 mudSpellTableEndIndex + 1 ~ length - 1
                    DoAsSkillTableSaid(Incoming.Tools.Math.GetRandomValue(mudSpellTableEndIndex + 1,
                        loadedSkillTable.combatNodes.Length - 1, _doneSubTableIndex));
                });
            }
        }

        /// <summary>
        /// Routes a spell named by the skill table. The jet ID slows the runner, the three summon
        /// IDs go through Summon, and any other ID does nothing here.
        /// </summary>
        protected override void DoThisSpell(int _spellID, int _roadIndex)
        {
            if (_spellID == jetMudSpell)
            {
                SlowDownPlayer();
            }
            else if (_spellID == summonMudSpell || _spellID == summonGreenID || _spellID == summonRedID)
            {
                // Must be stored before Summon, because the summon-event handler reads it when it
                // fires.
                roadIndexCache = _roadIndex;
                Summon(_spellID);
            }
        }

        protected void SlowDownPlayer()
        {
            cacheAnimator.SetTrigger("OnJet");
            CastSpell(jetMudSpell, Level);
        }

        /// <summary>
        /// Same jet as SlowDownPlayer, with an alert shown first.
        /// </summary>
        protected void Attack()
        {
            ShowAlert();
            cacheAnimator.SetTrigger("OnJet");
            CastSpell(jetMudSpell, Level);
        }

        /// <summary>
        /// Summons are skipped while the runner is within summonMudDis. Calling OnSpellTableDone(0)
        /// instead cancels and requeues the next pick, which at that range comes from the jet
        /// sub-tables.
        /// </summary>
        protected virtual void Summon(int _id)
        {
            if (distanceToPlayer < summonMudDis)
            {
                OnSpellTableDone(0);
                return;
            }
            
            cacheAnimator.SetTrigger("OnJet");
            // The handler is attached only around this CastSpell call, so only enemies reported
            // during this cast are positioned by it, and it is detached before any later summon.
            SpellNode.OnEnemyWasSummonedBySpell += SpellNode_OnEnemyWasSummonedBySpell;
            CastSpell(_id, Level);
            SpellNode.OnEnemyWasSummonedBySpell -= SpellNode_OnEnemyWasSummonedBySpell;
        }

        /// <summary>
        /// Places each summoned enemy summonMudDis ahead of the runner, in the lane given by
        /// roadIndexCache, and then activates it. Example: runner at 300, summonMudDis 40 and road
        /// 2 give standingDistance 340 and an x offset of 12.
        /// </summary>
        protected void SpellNode_OnEnemyWasSummonedBySpell(Enemy obj)
        {
            var distance = Player.instance.DistanceHasRan + summonMudDis;
            Vector3 position;

            // 偏移在道路编号 * 6 的位置
            var offset = new Vector3(roadIndexCache * 6, 0, 0);
            GroundController.instance
                .GetCurrentGroundCube(distance)
                .GetPositionForNonePlayer(distance, offset, out position);
            // Position, offset and standingDistance are all set before obj.Active runs.
            obj.cachedTransform.position = position;
            obj.offset = offset;
            obj.standingDistance = distance;
            
            obj.Active();
            obj.ShowAlert();
        }

        /// <summary>
        /// Builds the state graph, where each target is paired by index with a condition and an
        /// action. Hiding goes to Escaping on boss combat (Action0). Escaping goes to LaughAtPlayer
        /// when the player is dead (Action1), or to Approached when within 10 (Action4).
        /// LaughAtPlayer goes back to Escaping when combat resumes (Action2). Approached goes to
        /// Escaping when the weak timer runs out (Action5), or to Dead at zero hp (Action3). Dead
        /// has no exits.
        /// </summary>
        protected override void InitAI()
        {
            if (curAINode != null)
            {
                Escaping.targets = new BasicAINode[2];
                Escaping.conditions = new Predicate[2][];
                Escaping.conditions[0] = new Predicate[1];
                Escaping.conditions[1] = new Predicate[1];
                Escaping.actions = new Action[2];
                
                Escaping.targets[0] = LaughAtPlayer;
                Escaping.targets[1] = Approached;
                Escaping.conditions[0][0] = CheckGameState1;
                Escaping.conditions[1][0] = CheckDistance;
                Escaping.actions[0] = Action1;
                Escaping.actions[1] = Action4;

                LaughAtPlayer.targets = new BasicAINode[1];
                LaughAtPlayer.conditions = new Predicate[1][];
                LaughAtPlayer.conditions[0] = new Predicate[1];
                LaughAtPlayer.actions = new Action[1];
                
                LaughAtPlayer.targets[0] = Escaping;
                LaughAtPlayer.conditions[0][0] = CheckGameState2;
                LaughAtPlayer.actions[0] = Action2;

                Approached.targets = new BasicAINode[2];
                Approached.conditions = new Predicate[2][];
                Approached.conditions[0] = new Predicate[1];
                Approached.conditions[1] = new Predicate[1];
                Approached.actions = new Action[2];
                
                Approached.targets[0] = Escaping;
                Approached.targets[1] = Dead;
                Approached.conditions[0][0] = CheckTimer;
                Approached.conditions[1][0] = CheckHp;
                Approached.actions[0] = Action5;
                Approached.actions[1] = Action3;

                Dead.targets = new BasicAINode[0];
                Dead.conditions = new Predicate[0][];
                Dead.actions = new Action[0];

                Hiding.targets = new BasicAINode[1];
                Hiding.conditions = new Predicate[1][];
                Hiding.conditions[0] = new Predicate[1];
                Hiding.actions = new Action[1];
                
                Hiding.targets[0] = Escaping;
                Hiding.conditions[0][0] = CheckGoFight;
                Hiding.actions[0] = Action0;
            }

            // Every activation restarts the AI at Hiding, which waits for the BossCombating state.
            curAINode = Hiding;
        }

        protected bool CheckGameState1()
        {
            if (GameStateController.instance.currentGameState == GameState.PlayerDead)
                return true;
            return false;
        }

        /// <summary>
        /// Besides testing, this predicate moves the boss on each poll. standingDistance grows by
        /// speed times the frame time and is clamped into safeRange ahead of the runner; for
        /// example, with the runner at 100, a boss at 180 is pulled back to 170. It turns true at a
        /// distanceToPlayer of 10 or less. While a step-back tween plays it returns early, so the
        /// tween's motion is not overwritten.
        /// </summary>
        protected bool CheckDistance()
        {
            // 在跳动/复位时，不要管距离
            if (stepBack != null && stepBack.IsPlaying()) return false;
            standingDistance += speed * Time.deltaTime;
            standingDistance = Mathf.Clamp(standingDistance,
                Player.instance.DistanceHasRan + safeRange.x,
                Player.instance.DistanceHasRan + safeRange.y);
            Vector3 position;
            GroundController.instance.GetCurrentGroundCube(standingDistance)
                .GetPositionForNonePlayer(standingDistance, out position);
            cachedTransform.position = position;
            
            if (distanceToPlayer <= 10)
                return true;
            return false;
        }

        /// <summary>
        /// Player died: the boss stops, IsPlayerAlive is cleared, and both the running skill table
        /// and any queued attack pick are stopped.
        /// </summary>
        protected void Action1()
        {
            speed = 0;
            cacheAnimator.SetBool("IsPlayerAlive", false);
            
            StopDoingSkillTable();
            StopAttackInvoke();
        }

        /// <summary>
        /// Boss reached: speed becomes Player.originalSpeed, the weak timer is loaded from
        /// weakTime, attacks stop, and the camera switches to the look-up state.
        /// </summary>
        protected void Action4()
        {
            speed = Player.originalSpeed;
            timer = weakTime;
            
            StopDoingSkillTable();
            StopAttackInvoke();
            
            CameraController.instance.CurrentStatesIndex = CameraController.CameraStatesIndex.Star2BossLookUp;
        }

        protected bool CheckGameState2()
        {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
                return true;
            return false;
        }

        /// <summary>
        /// Combat resumes after a player death. The boss runs escapingSpeed faster than
        /// Player.originalSpeed and restarts the skill table at sub-table 0.
        /// </summary>
        protected void Action2()
        {
            speed = Player.originalSpeed + escapingSpeed;
            cacheAnimator.SetBool("IsPlayerAlive", true);
            
            DoAsSkillTableSaid(0);
        }

        /// <summary>
        /// Like CheckDistance, this also moves and clamps the boss on each poll, and it counts
        /// timer down by the frame time. With weakTime 3, it turns true after about 3 seconds of
        /// polls.
        /// </summary>
        protected bool CheckTimer()
        {
            standingDistance += speed * Time.deltaTime;
            standingDistance = Mathf.Clamp(standingDistance,
                Player.instance.DistanceHasRan + safeRange.x,
                Player.instance.DistanceHasRan + safeRange.y);
            Vector3 position;
            GroundController.instance.GetCurrentGroundCube(standingDistance)
                .GetPositionForNonePlayer(standingDistance, out position);
            cachedTransform.position = position;
            timer -= Time.deltaTime;
            if (timer <= 0)
                return true;
            return false;
        }

        protected bool CheckHp()
        {
            if (curHp <= 0)
                return true;
            return false;
        }

        /// <summary>
        /// Weak time is over: the camera goes back, the boss steps back 100 over 0.5, and the skill
        /// table restarts at 0 right away. Escape speed returns only after the 0.5 delay.
        /// </summary>
        protected void Action5()
        {
            CameraController.instance.CurrentStatesIndex =
                CameraController.GetStatesIndex(1, PELVITIXContainer.instance.curStarID);
            StepBack(100, 0.5f);
            
            // 延迟加速使Boss逃跑
            InvokeController.Call("SetSpeed" + GetHashCode(), 0.5f, () =>
            {
                speed = Player.originalSpeed + escapingSpeed;
            });
            
            DoAsSkillTableSaid(0);
        }

        /// <summary>
        /// Death sequence. It flags the boss dead and removes the slow buff left by the jet, found
        /// through the jet spell's subSpellID. It then stops the boss, plays the death clip and
        /// times the retreat, drops and exit from that clip's length.
        /// </summary>
        protected virtual void Action3()
        {
            isBossDead = true;
            isBossReadyToFight = false;
            var subSpellID = PELVITIXContainer.instance.spellList[jetMudSpell].spellNode.subSpellID;
            Player.instance.RemoveBuff(subSpellID);
                
            speed = 0;
            cacheAnimator.SetBool("IsAlive", false);
            // Update(0) advances the animator without spending time, so the transition started by
            // IsAlive false exists. The length of layer 1's next state then sets delay.
            cacheAnimator.Update(0);
            var info = cacheAnimator.GetNextAnimatorStateInfo(1);
            float delay = info.length;
            
            MasterAudio.FireCustomEvent("OnBossOut", Vector3.zero);
            CastSpell(deadSpellID, 0);
            // The retreat distance scales with the clip. With a 2-second clip and originalSpeed
            // 30, the boss backs off 2 × 65 = 130 over 2.
            StepBack(delay * (Player.originalSpeed + 35), delay, null, true);
            // Halfway through the clip, the drops, camera reset, experience and kill event fire.
            // One second after the clip ends, isBossDead is cleared and the boss is deactivated.
            InvokeController.Call("Dead" + GetHashCode(), delay * 0.5f, () =>
            {
                DropItem(6, 35, 3);
                DropItem(6, 40, 3);            
                DropItem(6, 45, 3);
                DropItem(7, 50, 1);
                CameraController.instance.CurrentStatesIndex =
                    CameraController.GetStatesIndex(0, GroundController.instance.curStarID);
                Player.instance.GainExp(PELVITIXContainer.instance.enemyList[id].exp, GetCurrentCenterPosition());
                Enemy.TriggerKillEvent(this);
            });
            
            InvokeController.Call("ExitBoss", delay + 1, () =>
            {
                isBossDead = false;
                Deactive();
            });
        }

        protected bool CheckGoFight()
        {
            if (GameStateController.instance.currentGameState == GameState.BossCombating)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Entry from hiding: GoFight, the entry sound, the 20 units that Active took away
        /// restored, and the entry animation.
        /// </summary>
        protected void Action0()
        {
            GoFight();
            MasterAudio.FireCustomEvent("OnBossIn", Vector3.zero);
            cachedTransform.position += new Vector3(0, 20, 0);
            cacheAnimator.SetTrigger("OnEnter");
        }

        /// <summary>
        /// Damage is applied by the base. Only while the base returns false does the boss show a
        /// damage number (criticals in yellow at size 20) and the hurt trigger. The base result is
        /// passed back unchanged.
        /// </summary>
        public override bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            bool isOut = false;
            if (!base.GetInjured(_damage, _attacker, _isCritical))
            {
                if (_isCritical)
                    MessageExchanger.SendToUI("show_text=value:Critical " + _damage + ";color:yellow;size:20",
                        GetCurrentCenterPosition());
                else
                    MessageExchanger.SendToUI("show_text=value:" + _damage + ";color:white",
                        GetCurrentCenterPosition());
                cacheAnimator.SetTrigger("OnInjured");
                isOut = false;
            }
            else
            {
                isOut = true;
            }
            
            return isOut;
        }

        /// <summary>
        /// Sets standingDistance directly and snaps to the ground point there, without the
        /// safeRange clamp.
        /// </summary>
        protected void GoToPosition(float _targetDistance)
        {
            standingDistance = _targetDistance;
            Vector3 position;
            GroundController.instance.GetCurrentGroundCube(standingDistance)
                .GetPositionForNonePlayer(standingDistance, out position);
            transform.position = position;
        }

        /// <summary>
        /// Cancels the pick queued by OnSpellTableDone; the key must match the one built there.
        /// </summary>
        protected void StopAttackInvoke()
        {
            string key = "Attack" + GetHashCode();
            if (InvokeController.IsCalling(key))
            {
                InvokeController.RemoveCall(key);
            }
        }

        /// <summary>
        /// Animation events from the entry or death clip. Params 1 and 4 call
        /// ChangeTimeScaleSmoothly with 0.1, and 2 and 5 with 1. Param 0 shakes the camera, param 3
        /// starts ReadyFlash, and any other value is ignored.
        /// </summary>
        public override void OnCameoutOriDieAnimationEvent(int _param)
        {
            switch (_param)
            {
                case 0:
                    CameraController.instance.Shake(ref CameraController.EarthQuake);
                    break;
                case 1:
                    TimeController.instance.ChangeTimeScaleSmoothly(0.1f, 0.1f);
                    break;
                case 2:
                    TimeController.instance.ChangeTimeScaleSmoothly(1, 1);
                    break;
                case 3:
                    ReadyFlash();
                    break;
                case 4:
                    TimeController.instance.ChangeTimeScaleSmoothly(0.1f, 0.1f);
                    break;
                case 5:
                    TimeController.instance.ChangeTimeScaleSmoothly(1, 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Quick retreat of 100 over 0.5 that ends at escape speed. 0.2 after it starts, a jet
        /// fires and the skill table restarts at sub-table 0.
        /// </summary>
        protected void ReadyFlash()
        {
            // 快速后退
            StepBack(100, 0.5f, () =>
            {
                speed = Player.originalSpeed + escapingSpeed;
            });

            InvokeController.Call("SlowDownPlayer", 0.2f, () =>
            {
                SlowDownPlayer();
                DoAsSkillTableSaid(0);
            });
        }
    }
}
