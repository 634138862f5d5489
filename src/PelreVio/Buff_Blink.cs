/*
 * Dashes the player forward a set distance. Effect caches the current speed, raises it to a fixed
 * 100 and pauses the jump for the time that distance takes. It also triggers a camera shake and a
 * field-of-view change. Update counts the distance down each frame and sets duration to 0 when it
 * runs out. UnEffect reverts the field of view and the speed, and the description reports the
 * distance still left.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// 闪现
    /// </summary>
    public sealed class Buff_Blink : Buff
    {
        /// <summary>
        /// Units per second. It sets the dash speed and also turns the distance into a time.
        /// </summary>
        const float blinkSpeed = 100;
        Player _holder;
        float _distance, _oriSpeed;

        public Buff_Blink() : base() { }
        public override GameCharacter holder
        {
            get { return _holder; }
            set { _holder = (Player)value; }
        }
        public override BuffType buffType
        {
            get { return BuffType.Speed; }
        }
        public override object buffValue
        {
            set { _distance = (float)value; }
        }
        public override void Effect()
        {
            _oriSpeed = _holder.speed;
            _holder.speed = blinkSpeed;
            // The pause lasts distance divided by speed, e.g. 20 m / 100 = 0.2 s.
            _holder.PauseJump(_distance / blinkSpeed);
            CameraController.instance.Shake(ref CameraController.PlayerBlockEnemy);
            CameraController.instance.ChangeFov(1.1f, 0.05f, false);
        }

        public override void UnEffect()
        {
            // Pairs with the 1.1 in Effect: 1.1 × 0.909 ≈ 1.0.
            CameraController.instance.ChangeFov(0.909f, 0.5f, false);
            _holder.speed = _oriSpeed;
        }

        /// <summary>
        /// 闪现过程
        /// </summary>
        public override void Update()
        {
            // At 60 fps each frame removes about 100 × 0.0167 ≈ 1.67 m.
            _distance -= Time.deltaTime * blinkSpeed;
            if (_distance <= 0) duration = 0;
        }

        public override string GetDescribe()
        {
            // Update shrinks _distance, so this shows the distance still left, clamped at 0 by the
            // static overload.
            return GetDescribe(_distance);
        }

        public static string GetDescribe(float _value)
        {
            StringBuilder _strB = new StringBuilder();
            _strB.Append("User can blink forward ");
            _strB.Append(hexColorStringFront_Green);
            _strB.Append(Mathf.Max(0, _value));
            _strB.Append("m");
            _strB.Append(hexColorStringRear);
            _strB.Append(" in space");
            return _strB.ToString();
        }
    }
}
