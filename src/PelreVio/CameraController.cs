/*
 * Drives the main camera rig as a scene singleton. Each LateUpdate the parent transform follows a
 * target with separate horizontal and vertical damping, while its height is kept within a band
 * above a per-frame curve height. Setting CurrentStatesIndex pushes the state to the camera
 * animator and sets Player.instance.shouldAttackBack, and GetStatesIndex maps a numeric state and
 * star id onto one of those states. Awake snapshots the follow tuning so ResetSmoothFollowParams
 * can restore it after callers change it. Field-of-view tweens are applied to the main and sky
 * cameras together, and shake requests are forwarded to CameraShake through the preset
 * CameraShakeValue structs below.
 */
using DG.Tweening;
using ThinksquirrelSoftware.Utilities;
using UnityEngine;

namespace PelreVio
{
    public sealed class CameraController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before the rig wakes and after it
        /// is destroyed.
        /// </summary>
        public static CameraController instance;
        /// <summary>
        /// The animator "State" integer receives these numeric values: Default is 1 and each later
        /// member counts up, so LookBackFaraway is 7. Reordering members changes which animator
        /// state each one drives.
        /// </summary>
        public enum CameraStatesIndex
        {
            Default = 1,
            DefaultLittleLower,
            DefaultLittleHigher,
            Star1BossLookBack,
            Star2BossLookUp,
            Victory,
            LookBackFaraway,
        }

        /// <summary>
        /// Shake presets whose arguments follow the CameraShakeValue field order: loop count,
        /// position, rotation, size, speed, damping. EarthQuake runs 3 loops with size 0.5, while
        /// the others run 1 loop with size 0.1.
        /// </summary>
        public static CameraShakeValue PlayerHitEnemy
            = new CameraShakeValue(1, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), 0.1f, 50f, 0.1f);
        public static CameraShakeValue PlayerBlockEnemy
            = new CameraShakeValue(1, Vector3.zero, new Vector3(1f, 1f, 1f), 0.1f, 40f, 0.1f);
        public static CameraShakeValue PlayerHitBoss
            = new CameraShakeValue(1, Vector3.zero, new Vector3(0.75f, 0.75f, 0.75f), 0.1f, 50f, 0.1f);
        public static CameraShakeValue PlayerBlockBoss
            = new CameraShakeValue(1, Vector3.zero, new Vector3(2f, 2f, 2f), 0.1f, 30f, 0.1f);
        public static CameraShakeValue PlayerInjured
            = new CameraShakeValue(1, Vector3.zero, new Vector3(2f, 2f, 2f), 0.1f, 30f, 0.1f);
        public static CameraShakeValue EarthQuake
            = new CameraShakeValue(3, Vector3.zero, new Vector3(2f, 2f, 2f), 0.5f, 30f, 0.1f);

        [SerializeField]
        public Camera mainCamera;
        [SerializeField]
        public Camera skyCamera;
        [SerializeField]
        public Animator mainCameraAnimator;
        [SerializeField]
        public Transform mainCameraParentTransform;
        [SerializeField]
        public Transform mainCameraShakerTransform;
        [SerializeField]
        public Transform mainCameraTransform;
        /// <summary>
        /// LateUpdate does nothing while this is null.
        /// </summary>
        [System.NonSerialized]
        public Transform smoothFollowTarget;
        /// <summary>
        /// Subtracted from the target position to give the point the rig moves toward.
        /// </summary>
        [System.NonSerialized]
        public Vector3 smoothFollowPositionOffset = Vector3.zero;
        public float smoothFollowPositionDampingHorizontal = 28f;
        public float smoothFollowPositionDampingVertical = 4f;
        /// <summary>
        /// Largest horizontal gap the rig may lag behind its target; any larger gap is closed at
        /// once before damping.
        /// </summary>
        public float maxSmoothFollowPositionDeltaHorizontal = 2f;
        public float maxSmoothFollowPositionDeltaVertical = 10f;
        public float smoothFollowRotationDamping = 0.5f;
        /// <summary>
        /// Range of the target height above curveHeightOfThisFrame, with x as the lower bound and y
        /// as the upper. Because the default is infinite both ways, every height counts as inside
        /// the band.
        /// </summary>
        [System.NonSerialized]
        public Vector2 heightSafeLimit = new Vector2(float.NegativeInfinity, float.PositiveInfinity);
        /// <summary>
        /// Ground height for the current frame; LateUpdate measures the target's height from it.
        /// </summary>
        public float curveHeightOfThisFrame;
        /// <summary>
        /// Lower and upper bounds for the field of view that ChangeFov aims for.
        /// </summary>
        public Vector2 fovRange = new Vector2(100f, 120f);

        Tweener fovTween;

        private CameraStatesIndex currentStatesIndex = CameraStatesIndex.Default;

        public CameraStatesIndex CurrentStatesIndex
        {
            get { return currentStatesIndex; }
            // Star1BossLookBack is the only state that sets shouldAttackBack to true; every other
            // listed state clears it. The flag is left unchanged when no player exists.
            set
            {
                currentStatesIndex = value;
                mainCameraAnimator.SetInteger("State", (int)currentStatesIndex);

                switch (value)
                {
                    case CameraStatesIndex.Default:
                    case CameraStatesIndex.DefaultLittleLower:
                    case CameraStatesIndex.DefaultLittleHigher:
                    case CameraStatesIndex.Star2BossLookUp:
                    case CameraStatesIndex.Victory:
                    case CameraStatesIndex.LookBackFaraway:
                        if (Player.instance != null)
                        {
                            Player.instance.shouldAttackBack = false;
                        }
                        break;
                    case CameraStatesIndex.Star1BossLookBack:
                        if (Player.instance != null)
                        {
                            Player.instance.shouldAttackBack = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the follow tuning in this order: horizontal damping, vertical damping, horizontal
        /// max delta, vertical max delta.
        /// </summary>
        private float[] oriValues = new float[4];

        void Awake()
        {
            instance = this;
            oriValues[0] = smoothFollowPositionDampingHorizontal;
            oriValues[1] = smoothFollowPositionDampingVertical;
            oriValues[2] = maxSmoothFollowPositionDeltaHorizontal;
            oriValues[3] = maxSmoothFollowPositionDeltaVertical;

            // Holds one entry per Unity layer. Layers left at zero use the camera's far clip
            // plane.
            float[] distances = new float[32];

            // Each of these layer names must exist; otherwise NameToLayer returns -1 and the array
            // index fails.
            distances[LayerMask.NameToLayer("Enemy")] = 80f;
            distances[LayerMask.NameToLayer("Items")] = 100f;
            distances[LayerMask.NameToLayer("Props")] = 50f;

            mainCamera.layerCullDistances = distances;

            // On star 3 the target may sit at most 5 units above the curve height before the
            // vertical follow is pinned.
            if (PELVITIXContainer.instance.curStarID == 3)
            {
                heightSafeLimit = new Vector2(float.NegativeInfinity, 5f);
            }
        }

        void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Needs Player.instance to be non-null, because it clears shouldAttackBack before
        /// choosing. For example, state 1 with star 1 gives Star1BossLookBack, state 1 with star 2
        /// gives DefaultLittleLower, and state 2 gives Victory whatever the star.
        /// </summary>
        public static CameraStatesIndex GetStatesIndex(int _state, int _curStarId)
        {
            Player.instance.shouldAttackBack = false;

            switch (_state)
            {
                case 0:
                    switch (_curStarId)
                    {
                        case 1: return CameraStatesIndex.DefaultLittleLower;
                        case 2: return CameraStatesIndex.DefaultLittleLower;
                        case 3: return CameraStatesIndex.DefaultLittleLower;
                        default: return CameraStatesIndex.Default;
                    }
                case 1:
                    switch (_curStarId)
                    {
                        case 1: return CameraStatesIndex.Star1BossLookBack;
                        case 2: return CameraStatesIndex.DefaultLittleLower;
                        case 3: return CameraStatesIndex.DefaultLittleLower;
                        default: return CameraStatesIndex.Default;
                    }
                case 2:
                    return CameraStatesIndex.Victory;
                default:
                    return CameraStatesIndex.Default;
            }
        }

        void LateUpdate()
        {
            if (smoothFollowTarget != null)
            {
                Vector3 position = mainCameraParentTransform.position;
                Vector3 toPos = smoothFollowTarget.position - smoothFollowPositionOffset;

                Vector2 horizonta = new Vector2(toPos.x - position.x, toPos.z - position.z);
                var xz = horizonta.magnitude;

                // When the horizontal gap exceeds the maximum, the current position is moved
                // forward by the excess so that exactly the maximum remains. For example, with a
                // maximum of 2 and a gap of 5, restore is 0.6 and the rig jumps 3 units, leaving
                // 2.
                if (xz > maxSmoothFollowPositionDeltaHorizontal)
                {
                    float restore = (1 - maxSmoothFollowPositionDeltaHorizontal / xz);

                    horizonta *= restore;

                    position.x += horizonta.x;
                    position.z += horizonta.y;
                }

                // Height of the follow point above the ground curve; this value decides which
                // branch below runs.
                float height = toPos.y - curveHeightOfThisFrame;

                if (height > heightSafeLimit.x && height < heightSafeLimit.y)
                {
                    // The gap is measured unsigned, but the correction keeps its sign. For
                    // example, with a maximum of 10, a target at y 30 and a rig at y 5, diff is 25
                    // and restore is 0.6, so the rig rises 15 to y 20, leaving a gap of 10.
                    float diff = Mathf.Abs(toPos.y - position.y);

                    if (diff > maxSmoothFollowPositionDeltaVertical)
                    {
                        float restore = 1f - maxSmoothFollowPositionDeltaVertical / diff;

                        position.y += (toPos.y - position.y) * restore;
                    }
                }
                else if (height <= heightSafeLimit.x)
                {
                    // Below the band, the goal height is pinned to the lower bound instead; the
                    // rig still eases there through the lerp below rather than snapping.
                    toPos.y = curveHeightOfThisFrame + heightSafeLimit.x;
                }
                else
                {
                    toPos.y = curveHeightOfThisFrame + heightSafeLimit.y;
                }

                // Mathf.Lerp clamps its factor to 1, so deltaTime times damping works as a
                // per-frame fraction. For example, horizontal damping 28 at 60 fps closes about
                // 47% of the gap each frame.
                mainCameraParentTransform.position = new Vector3(
                    Mathf.Lerp(position.x, toPos.x, Time.deltaTime * smoothFollowPositionDampingHorizontal),
                    Mathf.Lerp(position.y, toPos.y, Time.deltaTime * smoothFollowPositionDampingVertical),
                    Mathf.Lerp(position.z, toPos.z, Time.deltaTime * smoothFollowPositionDampingHorizontal)
                );

                mainCameraParentTransform.rotation = Quaternion.Slerp(mainCameraParentTransform.rotation,
                                                            smoothFollowTarget.rotation, Time.deltaTime * smoothFollowRotationDamping);
            }

        }

        /// <summary>
        /// Restores the tuning captured in Awake, undoing any runtime changes to damping and
        /// maximum gaps.
        /// </summary>
        public void ResetSmoothFollowParams()
        {
            smoothFollowPositionDampingHorizontal = oriValues[0];
            smoothFollowPositionDampingVertical = oriValues[1];
            maxSmoothFollowPositionDeltaHorizontal = oriValues[2];
            maxSmoothFollowPositionDeltaVertical = oriValues[3];
        }

        /// <summary>
        /// The target field of view is the current one times _percentage, clamped to fovRange. For
        /// example, 100 × 1.1 gives 110, while 100 × 1.3 is clamped to 120. SetUpdate(true) lets
        /// the tween run even when time is scaled, and _pingPang plays it forward and back once,
        /// returning to the start value.
        /// </summary>
        public void ChangeFov(float _percentage, float _deltaTime, bool _pingPang)
        {
            // The previous tween is killed without completing, so the new tween starts from
            // whatever value it had reached.
            if (fovTween != null)
            {
                if (fovTween.IsPlaying())
                {
                    fovTween.Kill(false);
                }
                fovTween = null;
            }

            // The setter writes both cameras so the sky camera's field of view stays matched to
            // the main camera.
            fovTween = DOTween.To(() => mainCamera.fieldOfView, (float _value) =>
            {
                mainCamera.fieldOfView = _value;
                skyCamera.fieldOfView = _value;
            }, Mathf.Clamp(mainCamera.fieldOfView * _percentage, fovRange.x, fovRange.y), _deltaTime).SetUpdate(true);

            if (_pingPang)
            {
                fovTween.SetLoops(2, LoopType.Yoyo);
            }
        }

        void ResetCameraShakerPosition()
        {
        }

        /// <summary>
        /// Each Shake overload cancels any running shake before starting a new one, so shakes
        /// replace each other instead of stacking.
        /// </summary>
        public void Shake()
        {
            ResetCameraShakerPosition();
            CameraShake.CancelShake();
            CameraShake.Shake();
        }

        public void Shake(ref CameraShakeValue _value)
        {
            ResetCameraShakerPosition();
            CameraShake.CancelShake();
            CameraShake.Shake(ref _value);
        }

        /// <summary>
        /// Uses unit vectors for both position and rotation, so only size, speed and damping vary.
        /// </summary>
        public void Shake(int _loopCount, float _size, float _speed, float _damping)
        {
            ResetCameraShakerPosition();
            CameraShake.CancelShake();
            CameraShake.Shake(_loopCount, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f), _size, _speed, _damping, 1f, false);
        }

        public void Shake(int _loopCount, Vector3 _position, Vector3 _rotation, float _size, float _speed, float _damping)
        {
            ResetCameraShakerPosition();
            CameraShake.CancelShake();
            CameraShake.Shake(_loopCount, _position, _rotation, _size, _speed, _damping, 1f, false);
        }
    }

    /// <summary>
    /// Shake settings passed by reference to CameraShake.Shake.
    /// </summary>
    public struct CameraShakeValue
    {
        public int loopTime;
        public Vector3 position;
        public Vector3 rotation;
        public float distence;
        public float speed;
        public float damping;

        public CameraShakeValue(int _loopTime, Vector3 _position, Vector3 _rotation, float _distence, float _speed, float _damping)
        {
            this.loopTime = _loopTime;
            this.position = _position;
            this.rotation = _rotation;
            this.distence = _distence;
            this.speed = _speed;
            this.damping = _damping;
        }
    }
}
