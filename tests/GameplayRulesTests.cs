using PelreVio;
using PelreVio.Enemies;
using UnityEngine;
using Xunit;

// The rules a run rests on, through the game's own classes, in a run scene built on top of the StartMenu that the game
// booted into (its container holds the data tables): the hero (PlayerAllen, on a straight track instead of ground
// cubes), the camera rig and input controller it needs, enemies ahead of it.
public class GameplayRulesTests
{
    // PlayerAllen on a straight track along +z over a floor, as GroundController's curve would place it.
    public sealed class TrackRunner : PlayerAllen
    {
        protected override void HandleMovement(out Vector3 curvePos, out CollisionFlags cf)
        {
            if (canMove)
                distanceHasRan += speed * Time.deltaTime;
            curvePos = new Vector3(6f * leftRightJumpValue, 0f, distanceHasRan);
            Vector3 move = curvePos - cachedTransform.position;
            move.y = characterMotion.y;
            cf = cachedCharacterController.Move(move);
        }

        protected override void HandleFootStepsFX(ref Vector3 curvePos)
        {
        }
    }

    private readonly StartMenuSession game = StartMenuSession.FirstStart();
    private readonly TrackRunner runner;

    public GameplayRulesTests()
    {
        EngineHost.prefabSetups["Spell/LevelUp"] = () => new GameObject("LevelUp");
        PELVITIXContainer.instance.curStarID = 1;
        BoxCollider floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.center = new Vector3(0f, -0.5f, 200f);
        floor.size = new Vector3(30f, 1f, 500f);
        Scripted<CameraController>("Camera");
        Scripted<InputController>("Input");

        GameObject go = new GameObject("Runner");
        go.SetActive(false);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        runner = go.AddComponent<TrackRunner>();
        runner.cachedCharacterController = go.AddComponent<CharacterController>();
        runner.cachedCharacterController.center = new Vector3(0f, 1f, 0f);
        runner.thisAnimator = go.AddComponent<Animator>();
        runner.thisAnimator.AddBehaviour<TrailToggle>();
        EngineHost.FillFields(go);
        go.SetActive(true);
        game.player.Frames(2);
    }

    private static T Scripted<T>(string _name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(_name);
        go.SetActive(false);
        T script = go.AddComponent<T>();
        EngineHost.FillFields(go);
        go.SetActive(true);
        return script;
    }

    // An enemy on the Enemy layer, _ahead of the runner on its lane, at full health _hp.
    private T Enemy<T>(float _ahead, int _hp) where T : Enemy
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<Animator>();
        T enemy = go.AddComponent<T>();
        EngineHost.FillFields(go);
        enemy.hp = _hp;
        enemy.standingDistance = runner.DistanceHasRan + _ahead;
        enemy.cachedTransform.position = new Vector3(0f, 1f, enemy.standingDistance);
        enemy.Active();
        return enemy;
    }

    [Fact]
    public void TapPunchesOnlyTheEnemyInReachAndOnlyTheKillingHitReportsDeath()
    {
        EnemyStructure near = Enemy<EnemyStructure>(3f, 100);
        EnemyStructure far = Enemy<EnemyStructure>(30f, 100);
        game.player.Run("tap");
        game.player.Frames(1);
        // Punch (S_Attack of hero 1) deals the hero's physical damage, 10 + 2 * level at level 1.
        Assert.Equal(88, near.curHp);
        Assert.Equal(100, far.curHp);

        Assert.False(near.GetInjured(87, runner));
        Assert.True(near.GetInjured(5, runner));
        Assert.False(near.GetInjured(5, runner));
        far.isInvincible = true;
        Assert.False(far.GetInjured(500, runner));
        Assert.Equal(100, far.curHp);
    }

    [Fact]
    public void HeroTakesDamageLessDefenceAndDiesOnTheHitThatTakesItsLastHealth()
    {
        int lowHealth = 0;
        runner.lowHP.AddListener(() => lowHealth++);
        Assert.Equal(110, runner.hp);
        runner.phyDefence = 0.5f;
        Assert.False(runner.GetInjured(100, null));
        Assert.Equal(60, runner.curHp);
        Assert.Equal(0, lowHealth);
        Assert.False(runner.GetInjured(50, null));
        Assert.Equal(1, lowHealth);

        runner.isInvincible = true;
        Assert.False(runner.GetInjured(500, null));
        Assert.Equal(35, runner.curHp);
        runner.isInvincible = false;
        Assert.True(runner.GetInjured(500, null));
        Assert.Equal(0, runner.curHp);
        Assert.Equal(0f, runner.speed);
        Assert.False(runner.GetInjured(500, null));
    }

    [Fact]
    public void BuffStacksUpToItsMaxAndRunsOutAfterItsDuration()
    {
        // A damage buff as a BuffConfig row: +2 * x per stack, 1 s, at most 2 stacks.
        PELVITIXContainer.instance.buffList.Add(90, new PELVITIXNode_Buff("90:Damage:Add:2 * x:1:::2:".Split(':')));
        int damage = runner.phyDamage;
        runner.AddBuff(90, 3);
        Assert.Equal(damage + 6, runner.phyDamage);
        runner.AddBuff(90, 3);
        runner.AddBuff(90, 3);
        Assert.Equal(damage + 12, runner.phyDamage);
        game.player.Wait(0.9f);
        Assert.Equal(damage + 12, runner.phyDamage);
        game.player.Wait(0.2f);
        Assert.Equal(damage, runner.phyDamage);
    }

    [Fact]
    public void TrapSticksOutAsTheHeroComesNearAndGoesOnceItIsPassed()
    {
        Enemy_CastleTrap trap = Enemy<Enemy_CastleTrap>(60f, 1);
        Collider spikes = trap.cachedCollider;
        Assert.False(spikes.enabled);
        // The hero runs 30 a second; the trap sticks out 25 ahead of it and goes 5 behind it.
        game.player.Wait(0.9f);
        Assert.False(spikes.enabled);
        game.player.Wait(0.4f);
        Assert.True(spikes.enabled);
        Assert.True(trap.GetComponent<Animator>().GetBool("StickOut"));
        game.player.Wait(0.7f);
        Assert.True(trap.cachedObject.activeSelf);
        game.player.Wait(0.4f);
        Assert.False(trap.cachedObject.activeSelf);
    }
}
