/*
 * A trigger zone that, when the player enters while not rolling, applies cave damage from the
 * formula at Enemy.levelPlus; if the player survives, it clears touch input and injects a Down
 * input.
 */
namespace PelreVio.Enemies
{
    using UnityEngine;
    public class SlideDownCave : MonoBehaviour
    {
        private const int slideDownDamage = 100;
        private void OnTriggerEnter(Collider _collider)
        {
            if (_collider.CompareTag("Player"))
            {
                if (Player.instance.curState_Action != PlayerState_Action.Rolling)
                {
                    Player.instance.GetInjured(PELVITIXContainer.instance.caveDmgFormula.GetValue(Enemy.levelPlus), null);
                    if (Player.instance.curHp > 0)
                    {
                        InputController.instance.ClearCache(TouchInputType.Touch);
                        InputController.instance.SystemInput(TouchInputType.Down);
                    }
                }
            }
        }
    }
}
