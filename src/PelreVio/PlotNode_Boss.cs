/*
 * Runs one boss-related plot step chosen by its Type. Show, Kill and ShowAndPlaceGroundAlso act at
 * once and end the node immediately. WaitForDead instead subscribes to the static
 * Enemy.onEnemyKilled event and ends the node only when an enemy of type Boss dies, so Clear has
 * to run if the node is dropped before that happens.
 */
using System;
using UnityEngine;

namespace PelreVio
{
    public class PlotNode_Boss : PlotNode
    {
        public Type type = Type.WaitForDead;

        public PlotNode_Boss(float _delay, Type _type)
        {
            delay = _delay;
            type = _type;
        }

        public override void Do()
        {
            switch(type)
            {
                case Type.WaitForDead:
                {
                    Enemy.onEnemyKilled += Enemy_onEnemyKilled;
                    break;
                }
                case Type.Show:
                {
                    GameStateController.instance.targetDistanceToAnotherBoss = 0;
                    TriggerEndEvent();
                    break;
                }
                case Type.Kill:
                {
                    EnemyContainer.instance.curBoss.GetInjured(int.MaxValue,null, false);
                    TriggerEndEvent();
                    break;
                }
                case Type.ShowAndPlaceGroundAlso:
                {
                    GameStateController.instance.SwitchToBossInmediatly();
                    TriggerEndEvent();
                    break;
                }
            }
        }

        public override void Clear()
        {
            Enemy.onEnemyKilled -= Enemy_onEnemyKilled;
        }
        private void Enemy_onEnemyKilled(Enemy obj)
        {
            if (obj.type == EnemyType.Boss)
            {
                TriggerEndEvent();
                // Unsubscribing after the first boss kill stops later boss kills from ending this
                // node again, and removing a handler during the event's own invocation is allowed
                // in C#.
                Clear();
            }
        }

        public enum Type
        {
            Show,Kill,WaitForDead,ShowAndPlaceGroundAlso
        }
    }
}
