/*
 * Gives the easy boss a different death. The boss backs off 70, then fires its death spell,
 * experience and kill event, and after a further pause ends the plot scene, scatters three drops
 * and runs off.
 */
namespace PelreVio.Enemies
{
    public sealed class Enemy_DirtyWaterBossEasy : Enemy_DirtyWaterBoss
    {
        protected override void Action3()
        {
            isBossDead = true;
            isBossReadyToFight = false;
            
            var subSpellID = PELVITIXContainer.instance.spellList[jetMudSpell].spellNode.subSpellID;
            Player.instance.RemoveBuff(subSpellID);
            
            StepBack(70, 1, () =>
            {
                isBossDead = false;
                CameraController.instance.CurrentStatesIndex =
                    CameraController.GetStatesIndex(0, GroundController.instance.curStarID);
                cacheAnimator.SetTrigger("OnJet");
                CastSpell(deadSpellID, Level);
                Player.instance.GainExp(PELVITIXContainer.instance.enemyList[id].exp, GetCurrentCenterPosition());
                Enemy.TriggerKillEvent(this);
                InvokeController.Call("Happy", 2, () =>
                {
                    PlotNode.TriggerEndEvent();
                    cacheAnimator.SetBool("IsPlayerAlive", false);
                    
                    // Removes the upper cap that CheckDistance and CheckTimer clamp to, so the
                    // final 100-unit retreat is not pulled back toward the runner.
                    safeRange.y = int.MaxValue;
                    // The three drops differ only in their last argument: -6, 0 and 6.
                    DropItem(6, -7, 3, -6);
                    DropItem(6, -8, 3, 0);
                    DropItem(6, -7, 3, 6);
                    
                    StepBack(100, 5);
                });
            }, true);
        }
    }
}
