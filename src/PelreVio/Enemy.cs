/*
 * Abstract base for enemies. A position on the track (standingDistance) drives placement and the
 * distance to the player, a node-based AI advances once per Update, and DOTween step-back tweens
 * move the enemy along the track. Subclasses supply InitAI, Regist and UnRegist and read their own
 * settings from the enemy node in SetAttributes. Active and Deactive bracket each use from a pool.
 * Static events report kills and every spell cast or cancelled, and static flags track the current
 * boss.
 */
using PelreVio;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using Incoming.AIExtension;

namespace PelreVio {
    /// <summary>
    /// 敌人类
    /// </summary>
    public abstract class Enemy : GameCharacter {
        /// <summary>
        /// 对于同一个敌人的最大攻击次数
        /// </summary>
        protected const int maxAttackTime = 3;

        /// <summary>
        /// Raised by TriggerKillEvent, which OridinaryDeath and bosses call after a kill.
        /// </summary>
        public static event Action<Enemy> onEnemyKilled;
        /// <summary>
        /// Raised with the spell ID after each cast or cancel made through the overrides below.
        /// </summary>
        public static event Action<Enemy, int> onCastSpell;

        #region Getter Setter
        /// <summary>
        /// 距离玩家的距离
        /// </summary>
        protected float distanceToPlayer { get { return standingDistance - Player.instance.DistanceHasRan; } }

        /// <summary>
        /// 静态变量：敌人等级增长
        /// </summary>
        public static int levelPlus = 0;

        public override int Level {
            get { return level; }
            set {
                // Example: with level 3 and levelPlus 2, setting 1 gives 3 and changes nothing.
                // Setting 2 gives 4 and rebuilds the attributes, which is where level itself is
                // stored.
                value += levelPlus;

                if (level != value) {
                    SetAttributes(value, PELVITIXContainer.instance.enemyList[id]);
                }
            }
        }

        /// <summary>
        /// 站立的位置
        /// </summary>
        public override float AtDistance { get { return standingDistance; } }
        #endregion
        /// <summary>
        /// Shared by every enemy; EnemyContainer resets all three in Awake and sets the first two
        /// when it loads a boss.
        /// </summary>
        public static bool doesBossExist = false;
        public static bool isBossReadyToFight = false;
		public static bool isBossDead = false;

        public UnityEvent OnThisEnemyDead;

        #region 敌人属性
        [SerializeField]
        /// <summary>
        /// 敌人动画
        /// </summary>
        protected Animator cachedAnimator;

        [HideInInspector, SerializeField]
        /// <summary>
        /// 敌人ID
        /// </summary>
        public int id;

        [SerializeField, HideInInspector]
        /// <summary>
        /// 敌人类型
        /// </summary>
        public EnemyType type;
		
        /// <summary>
        /// Compared with Player.instance.DistanceHasRan to get distanceToPlayer, and changed by the
        /// StepBack tweens.
        /// </summary>
        [NonSerialized]
        /// <summary>
        /// 站立的位置
        /// </summary>
        public float standingDistance;

        /// <summary>
        /// Passed with standingDistance to the ground cube to place the enemy.
        /// </summary>
        [NonSerialized]
        /// <summary>
        /// 坐标偏移量
        /// </summary>
        public Vector3 offset;

        [NonSerialized]
        /// <summary>
        /// 已经被攻击的次数
        /// </summary>
        protected short attackedTime = 0;

        /// <summary>
        /// AI
        /// </summary>
        protected BasicAINode curAINode = null;

        /// <summary>
        /// 敌人离后退动画
        /// </summary>
        protected Tweener stepBack = null;
        #endregion

        #region 需要继承的类
        /// <summary>
        /// 激活时调用
        /// </summary>
        public virtual void Active() {
            // The AI graph is reset before the attributes and before the object is shown, so the
            // first Update starts from the start node.
            InitAI();

            ResetAttribute();

            cachedObject.SetActive(true);
        }

        /// <summary>
        /// 回收时调用
        /// </summary>
        public virtual void Deactive() {
            // The tween is killed before hiding, so no pending OnComplete callback fires after the
            // enemy is recycled.
            CancelStepBack();

            cachedObject.SetActive(false);
        }

        /// <summary>
        /// 初始化AI
        /// </summary>
        protected abstract void InitAI();

        /// <summary>
        /// on enable,
        /// 注册资源
        /// </summary>
        public abstract void Regist();

        /// <summary>
        /// on disable,
        /// 释放资源
        /// </summary>
        public abstract void UnRegist();
        #endregion


        #region 系统自带
        protected override void ResetAttribute() {
            base.ResetAttribute();

            attackedTime = 0;
        }
        
        /// <summary>
        /// 正常死亡
        /// </summary>
        protected void OridinaryDeath() {
            int addExp = PELVITIXContainer.instance.enemyList[id].exp;
            // Spell 0 is cast and exp granted only when the node gives a positive exp.
            if (addExp > 0) {
                CastSpell(0, 1);
                Player.instance.GainExp(addExp, GetCurrentCenterPosition());
            }

            Deactive();

            //触发事件： 本敌人被击杀
            Enemy.TriggerKillEvent(this);
        }

        /// <summary>
        /// Also cancels the tween if the object is disabled some other way.
        /// </summary>
        protected virtual void OnDisable(){
            CancelStepBack();
        }

        protected virtual void OnDestroy(){
            OnThisEnemyDead.RemoveAllListeners();
        }
        #endregion

        #region 属性设置
        /// <summary>
        /// 设置敌人属性与强化属性以适应当前难度
        /// </summary>
        /// <param name="_level">敌人的等级</param>
        /// <param name="_id">ID</param>
        public void SetAttributes(int _level, int _id) {
            id = _id;

            // Looks up the enemy node for the new id; subclass overrides parse their extra values
            // from its otherProerties.
            SetAttributes(_level, PELVITIXContainer.instance.enemyList[id]);
        }

        protected virtual void SetAttributes(int _level, PELVITIXNode_Enemy _info) {
            // The level, enemy type and per-level hp all come from the node.
            level = _level;

            type = _info.enemyType;

            //设置生命值
            hp = _info.hp.GetValue(level);
        }
        #endregion

        #region 魔法相关
        public override void CancelSpell(int _id, bool _act) {
            base.CancelSpell(_id, _act);

            // Listeners are notified after the base class has handled the call.
            TriggerCastSpellEvent(_id);
        }

        public override void CastSpell(int _id, GameCharacter _target, int _param = 0, object _enhance = null) {
            base.CastSpell(_id, _target, _param, _enhance);

            TriggerCastSpellEvent(_id);
        }

        public override void CastSpell(int _id, int _param = 0, object _enhance = null) {
            base.CastSpell(_id, _param, _enhance);

            TriggerCastSpellEvent(_id);
        }
        #endregion

        #region 后退相关
        /// <summary>
        /// 朝玩家方向后退
        /// </summary>
        /// <param name="_distance">后退距离</param>
        /// <param name="_time">后退时间</param>
        /// <param name="_onStepBackFinished">后退完成时回调函数</param>
        protected void StepBack(float _distance, float _time, TweenCallback _onStepBackFinished = null, bool _useRealTime = false) {
            CancelStepBack();

            // Tweens standingDistance linearly from its current value to that value plus _distance
            // over _time, placing the enemy on the ground cube at each step. Example: 100 plus 50
            // over one second passes 125 at half a second. _useRealTime goes to SetUpdate, where
            // true ignores Time.timeScale.
            stepBack = DOTween.To(() => standingDistance,
                _value => {
                    standingDistance = _value;

                    Vector3 currentPosition, currentRotation;
                    GroundController.instance.GetCurrentGroundCube(standingDistance).GetPositionForNonePlayer(standingDistance, offset, out currentPosition, out currentRotation);
                    cachedTransform.position = currentPosition;
                },
                standingDistance + _distance,
                _time)
                .SetEase(Ease.Linear);

            if (_onStepBackFinished != null)
                stepBack.OnComplete(_onStepBackFinished);

            stepBack.SetUpdate(_useRealTime);
        }

        /// <summary>
        /// stepBack - 朝玩家方向后退 （更改版）
        /// </summary>
        /// <param name="_distance">后退距离</param>
        /// <param name="_time">后退时间</param>
        /// <param name="_onStepBackFinished">后退完成时回调函数</param>
        /// <param name="_clampRange">离玩家的限制范围</param>
        protected void StepBack(float _distance, float _time, TweenCallback _onStepBackFinished, Vector2 _clampRange) {
            CancelStepBack();

            float cacheDistance = standingDistance;
            // The tween reads a captured copy of the start distance. Each step clamps the result
            // between the player's position plus _clampRange.x and plus _clampRange.y, taken at
            // that moment. Example: a player at 200 with (3, 25) keeps the enemy within 203 to
            // 225. This version always uses scaled time.
            stepBack = DOTween.To(() => cacheDistance,
                _value => {
                    standingDistance = Mathf.Clamp(_value, Player.instance.AtDistance + _clampRange.x, Player.instance.AtDistance + _clampRange.y);

                    Vector3 currentPosition, currentRotation;
                    GroundController.instance.GetCurrentGroundCube(standingDistance).GetPositionForNonePlayer(standingDistance, offset, out currentPosition, out currentRotation);
                    cachedTransform.position = currentPosition;
                },
                cacheDistance + _distance,
                _time)
                .SetEase(Ease.Linear);

            if (_onStepBackFinished != null)
                stepBack.OnComplete(_onStepBackFinished);

            stepBack.SetUpdate(false);
        }
        #endregion

        #region 发起
        protected static void TriggerKillEvent(Enemy _enemy) {
            if (onEnemyKilled != null)
                onEnemyKilled(_enemy);
        }

        protected void TriggerCastSpellEvent(int _id) {
            if (onCastSpell != null)
                onCastSpell(this, _id);
        }
        #endregion

        #region Update
        protected virtual void Update() {
            UpdateAI();
        }

        protected void UpdateAI() {
            if (curAINode != null) {
                // Check returns the next node; once it yields null, later Updates do nothing until
                // InitAI runs again.
                curAINode = curAINode.Check();
            }
        }

        protected void CancelStepBack() {
            if (stepBack != null) {
                // Kill(false) stops the tween without completing it, so OnComplete callbacks do
                // not fire; the reference is dropped either way.
                if (stepBack.IsPlaying()) {
                    stepBack.Kill(false);
                }
                stepBack = null;
            }
        }
        #endregion
    }
}
