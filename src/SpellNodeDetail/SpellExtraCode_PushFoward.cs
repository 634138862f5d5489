/*
 * While attached to a player, keeps a speed-override buff under ID -2 and removes itself when the
 * player lands.
 */
using UnityEngine;

namespace SpellNodeDetail
{
    public class SpellExtraCode_PushFoward : SpellExtraCodeBase
    {
        protected PelreVio.Player attacher;
        [System.NonSerialized]
        public float overrideSpeed;

        public override void Effect()
        {
            PelreVio.GameCharacter player = GetComponent<PelreVio.GameCharacter>();
            if (player is PelreVio.Player)
            {
                attacher = player as PelreVio.Player;
                //remove buff
                attacher.RemoveBuff(-2);

                //add buff
                PelreVio.Buff _buff = new PelreVio.Buff_overrideSpeed();
                _buff.holder = attacher;
                _buff.buffID = -2;
                // Infinite duration, so ending the buff rests on removal by ID rather than a
                // timer.
                _buff.duration = float.PositiveInfinity;
                _buff.curCount = 1;
                _buff.maxCount = 1;
                _buff.buffValue = overrideSpeed;
                Debug.Log(overrideSpeed);
                attacher.AddBuff(_buff);
                attacher.onLand += OnPlayerLand;
            }
            else
            {
                Destroy(this);
            }
        }

        protected void OnPlayerLand(float _landSpeed)
        {
            // Unsubscribing first keeps the event from holding a destroyed component.
            attacher.onLand -= OnPlayerLand;
            Destroy(this);
        }

        public override void UnEffect()
        {
            // attacher stays null when Effect found no Player.
            if (attacher != null)
                attacher.RemoveBuff(-2);
        }
    }
}
