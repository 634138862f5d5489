// The rules a run rests on, through the game's own classes in a run of story level 1_1 (its start piece is empty for 120):
// damage and death, a spell reaching its targets, a buff stacking and running out, an enemy's AI going through its nodes.
using PelreVio;
using PelreVio.Enemies;
using UnityEngine;
using Xunit;

public class GameplayRulesTests
{
    private readonly StartMenuSession menu = StartMenuSession.FirstStart();
    private readonly UnityPlayer.Player p;
    private readonly PelreVio.Player hero;

    public GameplayRulesTests()
    {
        p = menu.Send("switchmode=story", "go_play=1_1").player;
        for (int i = 0; i < 60 && PelreVio.Player.instance == null; i++)
        {
            if (Application.loadedLevelName == "LoadingPage")
                p.Run("tap");
            p.Wait(0.5f);
        }
        hero = PelreVio.Player.instance;
        hero.critical = 0f;
    }

    // An enemy of that class put on the track _ahead of the hero, in its lane, at full health _hp.
    private T Enemy<T>(float _ahead, int _hp) where T : Enemy
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<Animator>();
        T enemy = go.AddComponent<T>();
        enemy.OnThisEnemyDead = new UnityEngine.Events.UnityEvent();
        enemy.hp = _hp;
        enemy.standingDistance = hero.DistanceHasRan + _ahead;
        Vector3 pos, dir;
        GroundController.instance.GetCurrentGroundCube(enemy.standingDistance).GetPositionForNonePlayer(enemy.standingDistance, out pos, out dir);
        enemy.cachedTransform.position = pos + Vector3.up;
        enemy.Active();
        return enemy;
    }

    [Fact]
    public void TapPunchReachesOnlyTheEnemyInFrontAndOnlyTheKillingHitReportsDeath()
    {
        EnemyStructure near = Enemy<EnemyStructure>(3f, 100);
        EnemyStructure far = Enemy<EnemyStructure>(30f, 100);
        p.Run("tap");
        // Punch (S_Attack of hero 1) deals the hero's physical damage, 10 + 2 * level at level 1.
        Assert.Equal(88, near.curHp);
        Assert.Equal(100, far.curHp);

        Assert.False(near.GetInjured(87, hero));
        Assert.True(near.GetInjured(5, hero));
        Assert.False(near.GetInjured(5, hero));
        far.isInvincible = true;
        Assert.False(far.GetInjured(500, hero));
        Assert.Equal(100, far.curHp);
    }

    [Fact]
    public void HeroTakesDamageLessDefenceAndDiesOnTheHitThatTakesItsLastHealth()
    {
        int lowHealth = 0;
        hero.lowHP.AddListener(() => lowHealth++);
        Assert.Equal(110, hero.hp);
        hero.phyDefence = 0.5f;
        Assert.False(hero.GetInjured(100, null));
        Assert.Equal(60, hero.curHp);
        Assert.Equal(0, lowHealth);
        Assert.False(hero.GetInjured(50, null));
        Assert.Equal(1, lowHealth);

        hero.isInvincible = true;
        Assert.False(hero.GetInjured(500, null));
        Assert.Equal(35, hero.curHp);
        hero.isInvincible = false;
        Assert.True(hero.GetInjured(500, null));
        Assert.Equal(0, hero.curHp);
        Assert.False(hero.GetInjured(500, null));
        p.Frames(2);
        Assert.Equal(GameState.PlayerDead, GameStateController.instance.currentGameState);
    }

    [Fact]
    public void BuffStacksUpToItsMaxAndRunsOutAfterItsDuration()
    {
        // A damage buff as a BuffConfig row: +2 * x per stack, for 1 s, at most 2 stacks.
        PELVITIXContainer.instance.buffList.Add(90, new PELVITIXNode_Buff("90:Damage:Add:2 * x:1:::2:".Split(':')));
        int damage = hero.phyDamage;
        hero.AddBuff(90, 3);
        Assert.Equal(damage + 6, hero.phyDamage);
        hero.AddBuff(90, 3);
        hero.AddBuff(90, 3);
        Assert.Equal(damage + 12, hero.phyDamage);
        p.Wait(0.9f);
        Assert.Equal(damage + 12, hero.phyDamage);
        p.Wait(0.2f);
        Assert.Equal(damage, hero.phyDamage);
    }

    [Fact]
    public void InvincibilityRunningOutLeavesALockInputBuffToRunOutOnItsOwn()
    {
        // BuffConfig rows: invincible for 1 s; the left swipe (1) locked for 2 s
        PELVITIXContainer.instance.buffList.Add(91, new PELVITIXNode_Buff("91:Invincible:Override:1:1:::1:".Split(':')));
        PELVITIXContainer.instance.buffList.Add(92, new PELVITIXNode_Buff("92:LockInput:Override:1:2:::1:".Split(':')));
        hero.AddBuff(91, 1);
        hero.AddBuff(92, 1);
        Assert.True(hero.isInvincible);
        p.Wait(1.1f);
        Assert.False(hero.isInvincible);
        p.Wait(1f);
        p.Run("swipe left");
        p.Wait(0.3f);
        Assert.Equal(-6f, hero.transform.position.x, 2);
    }

    [Fact]
    public void TrapSticksOutAsTheHeroComesNearAndGoesOnceItIsPassed()
    {
        Enemy_CastleTrap trap = Enemy<Enemy_CastleTrap>(60f, 1);
        Collider spikes = trap.cachedCollider;
        Assert.False(spikes.enabled);
        // The hero runs 30 a second; the trap sticks out 25 ahead of it and goes 5 behind it.
        p.Wait(0.9f);
        Assert.False(spikes.enabled);
        p.Wait(0.4f);
        Assert.True(spikes.enabled);
        Assert.True(trap.GetComponent<Animator>().GetBool("StickOut"));
        p.Wait(0.7f);
        Assert.True(trap.cachedObject.activeSelf);
        p.Wait(0.4f);
        Assert.False(trap.cachedObject.activeSelf);
    }
}
