// Stands in for the prefabs a run loads by Resources path: heroes, ground pieces, enemies, items, spell effects, footstep
// effects and the music. Colliders are boxes on the layers the spell masks name; enemies without OnTriggerEnter are solid.
using PelreVio;
using PelreVio.Enemies;
using UnityEngine;
using static UnityPlayer.Build;

namespace UnityPlayer
{
    internal static class MainGamePrefabs
    {
        [Prefab("Players/Allen")]
        [Prefab("Players/Bella")]
        private static GameObject Hero()
        {
            GameObject go = Layered("Hero", "Player");
            go.tag = "Player";
            CharacterController body = go.AddComponent<CharacterController>();
            body.center = new Vector3(0f, 1f, 0f);
            Animator animator = go.AddComponent<Animator>();
            animator.AddBehaviour<TrailToggle>();
            PlayerAllen hero = go.AddComponent<PlayerAllen>();
            hero.cachedCharacterController = body;
            hero.thisAnimator = animator;
            Set(hero, "fastFallParticle", Child("FastFall", go, false), "astralCollected", Child("AstralCollected", go).AddComponent<ParticleSystem>());
            return go;
        }

        [Prefab("Grounds/SunStar/Level1/s_Start")]
        private static GameObject Start() { return Ground("s_Start", 120f); }

        [Prefab("Grounds/SunStar/Level1/Road1")]
        private static GameObject Road1() { return Ground("Road1", 80f); }

        [Prefab("Grounds/SunStar/Level1/Road2")]
        private static GameObject Road2() { return Ground("Road2", 80f); }

        [Prefab("Grounds/SunStar/Level1/BossRoad")]
        private static GameObject BossRoad() { return Ground("BossRoad", 80f); }

        [Prefab("Grounds/SunStar/Level1/Gate")]
        private static GameObject Gate() { return Ground("Gate", 60f); }

        // The boss comes out on this piece; its trap arms the fight when the player runs in.
        [Prefab("Grounds/SunStar/Level1/BossGate")]
        private static GameObject BossGate()
        {
            GameObject go = Ground("BossGate", 60f);
            BoxCollider trap = Child("BossTrap", go).AddComponent<BoxCollider>();
            trap.gameObject.AddComponent<BossTrap>();
            trap.isTrigger = true;
            trap.center = new Vector3(0f, 5f, 30f);
            trap.size = new Vector3(20f, 10f, 2f);
            return go;
        }

        // A straight piece along z with a floor under the three lanes, its level files (made with the maker's save code) and
        // footstep collection 0.
        private static GameObject Ground(string _name, float _length)
        {
            GameObject go = new GameObject(_name);
            GroundCube cube = go.AddComponent<GroundCube>();
            cube.groundAnimator = go.AddComponent<Animator>();
            cube.curves = new[] { new Curve(Curve.Type.Line) { A = Vector3.zero, B = new Vector3(0f, 0f, _length), Length = _length } };
            cube.cubeTotalLength = _length;
            cube.curveAreas = new[] { new GroundArea(0, 0, new float[] { 1000f }) };
            cube.attachedFilePathes = new[] { "Files/SunStar/Level1/" + _name };
            cube.requiredFootstepsIds = new[] { 0 };
            BoxCollider floor = Layered("Floor", "Ground", go).AddComponent<BoxCollider>();
            floor.center = new Vector3(0f, -0.5f, _length * 0.5f);
            floor.size = new Vector3(20f, 1f, _length);
            return go;
        }

        // Buried until the player is near, then a solid block in its lane.
        [Prefab("Enemies/SandMonster")]
        private static GameObject SandMonster()
        {
            GameObject go = Layered("SandMonster", "Enemy");
            Enemy_SandMonster enemy = go.AddComponent<Enemy_SandMonster>();
            Box(go, new Vector3(3f, 3f, 3f), false).enabled = false;
            Set(enemy, "cachedAnimation", go.AddComponent<Animation>());
            return go;
        }

        [Prefab("Enemies/MudPuddle")]
        private static GameObject MudPuddle()
        {
            GameObject go = Layered("MudPuddle", "Enemy");
            go.AddComponent<Enemy_DirtyWater>();
            Box(go, new Vector3(4f, 1f, 4f), true);
            return go;
        }

        [Prefab("Enemies/SandKing")]
        private static GameObject SandKing()
        {
            GameObject go = Layered("SandKing", "Boss");
            go.AddComponent<Enemy_SandMonsterKingEasy>();
            Box(go, new Vector3(6f, 6f, 6f), false);
            return go;
        }

        [Prefab("Items/Astral")]
        [Prefab("Items/Star")]
        private static GameObject Item()
        {
            GameObject go = Layered("Item", "Items");
            go.AddComponent<CollectiveItem>();
            Box(go, new Vector3(2f, 2f, 2f), true);
            return go;
        }

        // Spell and footstep effects: particles that hide themselves after a second.
        [Prefab("Spell/EnemyDeath")]
        [Prefab("Spell/LevelUp")]
        [Prefab("Spell/Revive")]
        [Prefab("FootSteps/Dust")]
        [Prefab("FootSteps/DustJump")]
        [Prefab("FootSteps/DustLand")]
        [Prefab("FootSteps/Splash")]
        [Prefab("FootSteps/SplashJump")]
        [Prefab("FootSteps/SplashLand")]
        private static GameObject Effect()
        {
            GameObject go = new GameObject("Effect");
            go.AddComponent<ParticleSystem>();
            Set(go.AddComponent<FxLifeController>(), "lifeTime", 1f);
            return go;
        }

        [Prefab("AudioPrefab/Music_1")]
        [Prefab("AudioPrefab/Music_2")]
        [Prefab("AudioPrefab/Music_3")]
        private static GameObject Music()
        {
            GameObject go = new GameObject("Music");
            go.AddComponent<DarkTonic.MasterAudio.EventSounds>();
            return go;
        }

        private static GameObject Layered(string _name, string _layer, GameObject _parent = null)
        {
            GameObject go = _parent == null ? new GameObject(_name) : Child(_name, _parent);
            go.layer = LayerMask.NameToLayer(_layer);
            return go;
        }

        private static GameObject Child(string _name, GameObject _parent, bool _active = true)
        {
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent.transform, false);
            go.SetActive(_active);
            return go;
        }

        private static BoxCollider Box(GameObject _go, Vector3 _size, bool _trigger)
        {
            BoxCollider box = _go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, _size.y * 0.5f, 0f);
            box.size = _size;
            box.isTrigger = _trigger;
            return box;
        }
    }
}
