/*
 * Launches the player upward, then keeps them flying level at a fixed speed until they have
 * covered a given distance. Effect caches the speed and the static Player.gravity, pushes the
 * player into a jump, subscribes to the apex event and to player input, records the target run
 * distance and locks touch input. If the apex is reached without a hit, gravity drops to zero and
 * speed rises to 60. A Down input or reaching the target distance sets duration to 0. UnEffect
 * unlocks input, removes both subscriptions and restores gravity and speed.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 飞
    /// </summary>
    public sealed class Buff_Fly : Buff
    {
        const float flySpeed = 60;
        const float flyHeight = 30;
        Player _holder;
        /// <summary>
        /// _distance is the flight length from buffValue. _targetDistance is the DistanceHasRan
        /// value at which flight stops.
        /// </summary>
        float _distance, _oriSpeed, _oriGravity, _targetDistance;

        public Buff_Fly() : base() { }
        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }
        public override BuffType buffType
        {
            get { return BuffType.Fly; }
        }
        public override object buffValue
        {
            set { _distance = (float)value; }
        }

        public override void Effect()
        {
            _oriSpeed = _holder.speed;
            // Player.gravity is static, so this caches, and later restores, a value shared by
            // everything that reads it.
            _oriGravity = Player.gravity;
            
            //进入飞行状态
            float _pushPower = flyHeight - 0.5f * Player.gravity;
            _holder.PushToJump(_pushPower);
            _holder.event_OnPlayerReachHeap += OnPlayerReachHeap;
            InputController.OnPlayerInput += InputController_OnPlayerInput;
            // Uses the same units as DistanceHasRan, e.g. 500 already run plus 80 gives a stop
            // point of 580.
            _targetDistance = _holder.DistanceHasRan + _distance;
            InputController.instance.LockInput(TouchInputType.Touch);
        }

        private void InputController_OnPlayerInput(TouchInputType obj)
        {
            //遇到向下 直接结束buff
            if (obj == TouchInputType.Down)
            {
                // Unsubscribes first so no further input reaches this buff. UnEffect repeats the
                // removal, which C# treats as a no-op once the handler is gone.
                InputController.OnPlayerInput -= InputController_OnPlayerInput;
                duration = 0;
            }
        }

        void OnPlayerReachHeap(bool _isHit)
        {
            // One-shot handler: it removes itself before acting, so only the first apex report
            // counts.
            _holder.event_OnPlayerReachHeap -= OnPlayerReachHeap;
            if (_isHit)
            {
                // A hit at the apex deals 100 damage and leaves gravity and speed unchanged, so
                // level flight never starts.
                _holder.GetInjured(100, null, false);
            }
            else
            {
                Player.gravity = 0;
                _holder.speed = flySpeed;
            }
        }

        public override void UnEffect()
        {
            // Undoes each step of Effect. Removing handlers that have already removed themselves
            // does nothing in C#.
            InputController.instance.UnLockInput(TouchInputType.Touch);
            InputController.OnPlayerInput -= InputController_OnPlayerInput;
            _holder.event_OnPlayerReachHeap -= OnPlayerReachHeap;
            Player.gravity = _oriGravity;
            _holder.speed = _oriSpeed;
        }

        /// <summary>
        /// 飞行过程
        /// </summary>
        public override void Update()
        {
            // Flight ends by distance, not time: once the holder has run past the target, duration
            // is set to 0.
            if (_holder.DistanceHasRan >= _targetDistance)
                duration = 0;
        }

        public override string GetDescribe()
        {
            return GetDescribe(_distance);
        }

        public static string GetDescribe(float _value)
        {
            StringBuilder _strB = new StringBuilder();
            _strB.Append("Flying for a distance of ");
            _strB.Append(hexColorStringFront_Green);
            _strB.Append(Mathf.Max(0, _value));
            _strB.Append(" m");
            _strB.Append(hexColorStringRear);
            return _strB.ToString();
        }
    }
}
