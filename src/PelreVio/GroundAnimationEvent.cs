/*
 * Routes an integer event to the target chosen by handler. For Boss, it passes the value to the
 * current boss when an EnemyContainer exists, while Player does nothing.
 */
using UnityEngine;

namespace PelreVio
{
    public class GroundAnimationEvent : MonoBehaviour
    {
        public enum Handler
        {
            Player,
            Boss
        }

        public Handler handler;

        public void TriggerEvent(int _param)
        {
            switch (handler)
            {
                case Handler.Boss:
                    if (EnemyContainer.instance != null)
                    {
                        Boss boss = EnemyContainer.instance.curBoss as Boss;
                        boss.OnCameoutOriDieAnimationEvent(_param);
                    }
                    break;
                case Handler.Player:
                    break;
            }
        }
    }
}
