/*
 * Homing spell component that moves its object toward a target character each LateUpdate. On
 * arrival it calls the reached callback once with the target and the fight-back damage, then
 * deactivates the object and destroys itself. Set must run before it moves, and FightBack swaps
 * caster and target so the object starts again from the former target.
 */
using System;
using PelreVio;

namespace SpellNodeDetail
{
    /// <summary>
    /// Chase.
    /// </summary>
    public class SpellExtraCode_Follow : SpellExtraCodeBase
    {
        private int fightBackDmg;
        private float speed;
        private UnityEngine.Transform cachedTransform;

        /// <summary>
        /// Last seen target centre, used to carry the object along with the target's movement.
        /// </summary>
        private UnityEngine.Vector3 preTargetPos = UnityEngine.Vector3.zero;

        private GameCharacter target;
        private GameCharacter caster;
        private System.Action<GameCharacter, int> actionWhenReached;
        public void Set(GameCharacter _caster, GameCharacter _target, float _speed, System.Action<GameCharacter, int> _reachedAction)
        {
            fightBackDmg = 0;
            cachedTransform = transform;
            target = _target;
            caster = _caster;
            speed = _speed;
            preTargetPos = target.GetCurrentCenterPosition();
            actionWhenReached = _reachedAction;
        }

        public override void Enhance(int _paramAdd)
        {
            fightBackDmg = _paramAdd;
        }

        public override void FightBack()
        {
            var curTarget = target;
            target = caster;
            caster = curTarget;
            cachedTransform.position = caster.GetCurrentCenterPosition();
            preTargetPos = target.GetCurrentCenterPosition();
        }

        public override void Effect()
        {
            // Effect runs on Start and resets the damage, so an Enhance made before Start is lost.
            fightBackDmg = 0;
        }

        public override void UnEffect()
        {
            // Clearing the target stops movement in LateUpdate once the component is disabled.
            target = null;
            fightBackDmg = 0;
        }
        
        void LateUpdate()
        {
            if (target != null)
            {
                var currentTargetPos = target.GetCurrentCenterPosition();
                cachedTransform.LookAt(currentTargetPos);

                // First shifts by how far the target moved since the last frame, then closes in at
                // speed units per second, e.g. speed 10 at 0.02 s per frame moves 0.2 units.
                cachedTransform.position += currentTargetPos - preTargetPos;
                cachedTransform.position = UnityEngine.Vector3.MoveTowards(cachedTransform.position, currentTargetPos, speed * UnityEngine.Time.deltaTime);

                // Unity's Vector3 equality tolerates tiny differences, so the exact landing
                // MoveTowards gives on its final step counts as arrival.
                if (cachedTransform.localPosition == currentTargetPos)
                {
                    if (actionWhenReached != null)
                    {
                        actionWhenReached(target, fightBackDmg);
                        // Nulled so the callback cannot fire a second time.
                        actionWhenReached = null;
                    }
                    target = null;
                    this.gameObject.SetActive(false);
                    Destroy(this);
                }
                preTargetPos = currentTargetPos;
            }
        }
    }
}
