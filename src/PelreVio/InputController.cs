/*
 * Turns EasyTouch swipes and taps and the Escape key into TouchInputType events for the rest of
 * the game, through a static instance set in Awake. Each input kind has its own reference-counted
 * lock, and a locked kind is kept from OnPlayerInput by the touch handlers and Update, while
 * swipes and taps still raise OnPlayerTryingInput. CacheInput opens a cache session that locks the
 * requested kinds and records the newest blocked input of those kinds. A later ClearCache call, or
 * Update when the session timer runs out, releases those locks and can replay the record through
 * SystemInput. Start subscribes to the EasyTouch events and OnDestroy removes them.
 */
namespace PelreVio
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class InputController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and reset to null in OnDestroy only while it still points at this
        /// component, so destroying a second instance does not clear the live one; if two exist,
        /// the last Awake wins.
        /// </summary>
        public static InputController instance;

        /// <summary>
        /// True from an EasyTouch touch start until touch up. NonSerialized keeps Unity from saving
        /// this and the other marked fields, so they start at their initializers on each load.
        /// </summary>
        [System.NonSerialized]
        public bool isTouching;

        /// <summary>
        /// Checked against tap positions only when clickMustPassFocusArea is set. Rect.Contains
        /// includes the min edges and excludes the max edges, so the default zero-size rect matches
        /// no point.
        /// </summary>
        [System.NonSerialized]
        public Rect focusArea = new Rect(0, 0, 0, 0);

        /// <summary>
        /// Raised for every swipe and for every tap not over a UI object, whether or not the kind
        /// is locked, after OnPlayerInput fires or the cache is written.
        /// </summary>
        public static event Action<TouchInputType> OnPlayerTryingInput;

        /// <summary>
        /// Raised only for inputs that pass their lock: from the swipe and tap handlers, from
        /// Update for Escape, and from SystemInput, which also replays cached inputs.
        /// </summary>
        public static event Action<TouchInputType> OnPlayerInput;

        /// <summary>
        /// Raised for taps inside focusArea while clickMustPassFocusArea is set, even when the tap
        /// is over a UI object or Touch is locked.
        /// </summary>
        public static event Action OnPlayerClickedFocusArea;

        /// <summary>
        /// Cleared on each touch start and set by the first swipe callback, so one touch yields at
        /// most one swipe input.
        /// </summary>
        [System.NonSerialized]
        public bool triggered;

        /// <summary>
        /// When true, On_Swipe swaps Left and Right before the lock checks, so the lock and cache
        /// of the swapped direction apply. Awake sets it false.
        /// </summary>
        [System.NonSerialized]
        public bool shouldInverseLeftAndRight;

        [System.NonSerialized]
        public bool clickMustPassFocusArea;

        /// <summary>
        /// Reads finger 0 from EasyTouch on every access; nothing here stores it.
        /// </summary>
        public Vector2 curTouchedPosition
        {
            get
            {
                return EasyTouch.GetFingerPosition(0);
            }
        }

        /// <summary>
        /// Each input kind has a counter and a flag kept in step by the counter's setter: the
        /// counter is clamped at zero and the flag is true whenever it is above zero. Locks nest,
        /// so two LockInput calls need two UnLockInput calls. An extra unlock at zero stores 0
        /// rather than -1, so the next lock takes effect at once. Example: lock, lock, unlock
        /// leaves the count at 1 and the kind still locked.
        /// </summary>
        private bool isUplocked = false;
        private int upLockedCount = 0;
        private int UpLockedCount
        {
            set
            {
                upLockedCount = Mathf.Max(0, value);
                if (upLockedCount == 0)
                {
                    isUplocked = false;
                }
                else
                {
                    isUplocked = true;
                }
            }
            get
            {
                return upLockedCount;
            }
        }
        private bool isDownlocked = false;
        private int downLockedCount = 0;
        private int DownLockedCount
        {
            set
            {
                downLockedCount = Mathf.Max(0, value);
                if (downLockedCount == 0)
                {
                    isDownlocked = false;
                }
                else
                {
                    isDownlocked = true;
                }
            }
            get
            {
                return downLockedCount;
            }
        }
        private bool isLeftlocked = false;
        private int leftLockedCount = 0;
        private int LeftLockedCount
        {
            set
            {
                leftLockedCount = Mathf.Max(0, value);
                if (leftLockedCount == 0)
                {
                    isLeftlocked = false;
                }
                else
                {
                    isLeftlocked = true;
                }
            }
            get
            {
                return leftLockedCount;
            }
        }
        private bool isRightlocked = false;
        private int rightLockedCount = 0;
        private int RightLockedCount
        {
            set
            {
                rightLockedCount = Mathf.Max(0, value);
                if (rightLockedCount == 0)
                {
                    isRightlocked = false;
                }
                else
                {
                    isRightlocked = true;
                }
            }
            get
            {
                return rightLockedCount;
            }
        }
        private bool isTouchlocked = false;
        private int touchLockedCount = 0;
        private int TouchLockedCount
        {
            set
            {
                touchLockedCount = Mathf.Max(0, value);
                if (touchLockedCount == 0)
                {
                    isTouchlocked = false;
                }
                else
                {
                    isTouchlocked = true;
                }
            }
            get
            {
                return touchLockedCount;
            }
        }
        /// <summary>
        /// Update is the only reader of the Escape flag; SystemInput passes Escape regardless of
        /// it, and a cache session never locks Escape.
        /// </summary>
        private bool isEscapelocked = false;
        private int escapeLockedCount = 0;
        private int EscapeLockedCount
        {
            set
            {
                escapeLockedCount = Mathf.Max(0, value);
                if (escapeLockedCount == 0)
                {
                    isEscapelocked = false;
                }
                else
                {
                    isEscapelocked = true;
                }
            }
            get
            {
                return escapeLockedCount;
            }
        }


        /// <summary>
        /// Raises OnPlayerInput for a kind as if the player produced it, unless that kind's lock is
        /// held. Escape is not checked against its lock, and a value outside the six named cases
        /// reaches the default branch and is raised unchecked. It raises no OnPlayerTryingInput and
        /// leaves the cache alone.
        /// </summary>
        public void SystemInput(TouchInputType _type)
        {
            switch (_type)
            {
                case TouchInputType.Down:
                    {
                        if (isDownlocked) return;
                        break;
                    }
                case TouchInputType.Escape:
                    {
                        break;
                    }
                case TouchInputType.Left:
                    {
                        if (isLeftlocked) return;
                        break;
                    }
                case TouchInputType.Right:
                    {
                        if (isRightlocked) return;
                        break;
                    }
                case TouchInputType.Touch:
                    {
                        if (isTouchlocked) return;
                        break;
                    }
                case TouchInputType.Up:
                    {
                        if (isUplocked) return;
                        break;
                    }
                default: break;
            }
            if (OnPlayerInput != null)
                OnPlayerInput(_type);
        }

        /// <summary>
        /// Records an input into the open cache session as if a locked swipe or tap had arrived,
        /// stamped with Time.time. Ignored unless a session is open and _type shares a bit with the
        /// required mask; a later record overwrites an earlier one, so only the newest survives.
        /// </summary>
        public void SystemPutCache(TouchInputType _type)
        {
            if (isDetectingCache && ((requiredCacheType & _type) != 0))
            {
                hasInputCached = true;
                currentCacheType = _type;
                cacheGotTime = Time.time;
            }
        }

        /// <summary>
        /// Same as the other overload but stamps the record with _time, which the timed ClearCache
        /// overloads compare against Time.time.
        /// </summary>
        public void SystemPutCache(TouchInputType _type, float _time)
        {
            if (isDetectingCache && ((requiredCacheType & _type) != 0))
            {
                hasInputCached = true;
                currentCacheType = _type;
                cacheGotTime = _time;
            }
        }

        // Lock function part has 4 version: lock; lock with time; unlock; unlock with time.

        // Lock input part.
        public void LockInput(TouchInputType _type)
        {
            switch (_type)
            {
                case TouchInputType.Down:
                    {
                        ++DownLockedCount;
                        break;
                    }
                case TouchInputType.Escape:
                    {
                        ++EscapeLockedCount;
                        break;
                    }
                case TouchInputType.Left:
                    {
                        ++LeftLockedCount;
                        break;
                    }
                case TouchInputType.Right:
                    {
                        ++RightLockedCount;
                        break;
                    }
                case TouchInputType.Touch:
                    {
                        ++TouchLockedCount;
                        break;
                    }
                case TouchInputType.Up:
                    {
                        ++UpLockedCount;
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// Locks now and unlocks after _time seconds on a coroutine of this component; if its
        /// GameObject is deactivated or destroyed during the wait, the coroutine stops and the
        /// unlock never runs.
        /// </summary>
        public void LockInput(TouchInputType _type, float _time)
        {
            StartCoroutine(IE_LockInput(_type, _time));
        }
        /// <summary>
        /// Mirror of LockInput; unlocking a kind whose count is already zero changes nothing
        /// because the setter clamps.
        /// </summary>
        public void UnLockInput(TouchInputType _type)
        {
            switch (_type)
            {
                case TouchInputType.Down:
                    {
                        --DownLockedCount;
                        break;
                    }
                case TouchInputType.Escape:
                    {
                        --EscapeLockedCount;
                        break;
                    }
                case TouchInputType.Left:
                    {
                        --LeftLockedCount;
                        break;
                    }
                case TouchInputType.Right:
                    {
                        --RightLockedCount;
                        break;
                    }
                case TouchInputType.Touch:
                    {
                        --TouchLockedCount;
                        break;
                    }
                case TouchInputType.Up:
                    {
                        --UpLockedCount;
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// Releases one count now and takes it back after _time seconds. If the kind held only that
        /// one count it is open for the window; if it held more it stays locked throughout.
        /// </summary>
        public void UnLockInput(TouchInputType _type, float _time)
        {
            StartCoroutine(IE_UnlockInput(_type, _time));
        }

        // Lock all part.
        public void LockAll()
        {
            // Raises all six counters by one, Escape included, so it nests with per-kind locks:
            // after LockAll plus LockInput(Up), one UnLockAll still leaves Up locked.
            ++UpLockedCount;
            ++DownLockedCount;
            ++LeftLockedCount;
            ++RightLockedCount;
            ++TouchLockedCount;
            ++EscapeLockedCount;
        }
        public void LockAll(float _time)
        {
            StartCoroutine(IE_LockAll(_time));
        }
        public void UnLockAll(float _time)
        {
            StartCoroutine(IE_UnlockAll(_time));
        }
        public void UnLockAll()
        {
            // Each counter drops by one and clamps at zero on its own, so kinds already at zero
            // stay there while the rest open or stay locked by their remaining counts.
            --UpLockedCount;
            --DownLockedCount;
            --LeftLockedCount;
            --RightLockedCount;
            --TouchLockedCount;
            --EscapeLockedCount;
        }

        // Clear all lock count.
        public void Clear()
        {
            // Forces every counter to zero, dropping all nested locks at once. Pending timed
            // coroutines still run their second step afterwards, so a pending timed unlock will
            // lock its kind again later.
            UpLockedCount = 0;
            DownLockedCount = 0;
            LeftLockedCount = 0;
            RightLockedCount = 0;
            TouchLockedCount = 0;
            EscapeLockedCount = 0;
        }

        // Coroutines.
        private IEnumerator IE_LockInput(TouchInputType _type, float _time)
        {
            LockInput(_type);
            yield return new WaitForSeconds(_time);
            UnLockInput(_type);
        }
        private IEnumerator IE_UnlockInput(TouchInputType _type, float _time)
        {
            UnLockInput(_type);
            yield return new WaitForSeconds(_time);
            LockInput(_type);
        }
        private IEnumerator IE_LockAll(float _time)
        {
            LockAll();
            yield return new WaitForSeconds(_time);
            UnLockAll();
        }
        private IEnumerator IE_UnlockAll(float _time)
        {
            UnLockAll();
            yield return new WaitForSeconds(_time);
            LockAll();
        }




        /// <summary>
        /// Time the newest cached input was recorded; CacheInput resets it to 0 when a session
        /// opens.
        /// </summary>
        public float CacheTime
        {
            get
            {
                return cacheGotTime;
            }
        }
        /// <summary>
        /// Ends the open cache session and reports whether a replay was attempted. Locks placed by
        /// CacheInput are released first, then session state is reset, then the record, if any,
        /// goes to SystemInput when _trigger is true. It returns true in that case even if
        /// SystemInput drops the input because another caller still holds the kind's lock. With no
        /// session open it does nothing and returns false.
        /// </summary>
        public bool ClearCache(bool _trigger)
        {
            bool res = false;
            if (isDetectingCache)
            {
                // Releases exactly the kinds CacheInput locked, one count each, so locks held by
                // other callers survive.
                if ((requiredCacheType & TouchInputType.Touch) != 0)
                {
                    UnLockInput(TouchInputType.Touch);
                }
                if ((requiredCacheType & TouchInputType.Right) != 0)
                {
                    UnLockInput(TouchInputType.Right);
                }
                if ((requiredCacheType & TouchInputType.Left) != 0)
                {
                    UnLockInput(TouchInputType.Left);
                }
                if ((requiredCacheType & TouchInputType.Up) != 0)
                {
                    UnLockInput(TouchInputType.Up);
                }
                if ((requiredCacheType & TouchInputType.Down) != 0)
                {
                    UnLockInput(TouchInputType.Down);
                }

                isDetectingCache = false;
                cacheTimer = 0;
                requiredCacheType = TouchInputType.None;
                // Locks are already released, so the session's own lock cannot block the replay,
                // and state is reset before SystemInput runs, so a listener that opens a new
                // session from OnPlayerInput is not wiped by this call.
                if (hasInputCached)
                {
                    TouchInputType cached = currentCacheType;
                    hasInputCached = false;
                    currentCacheType = TouchInputType.None;
                    if (_trigger)
                    {
                        SystemInput(cached);
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Replays only if the input was recorded within the last _time seconds: with Time.time 10
        /// and _time 0.5, a record at 9.6 passes (9.5 &lt;= 9.6) and one at 9.4 is discarded.
        /// Either way the session ends.
        /// </summary>
        public bool ClearCache(bool _trigger, float _time)
        {
            if (Time.time - _time <= cacheGotTime)
            {
                return ClearCache(_trigger);
            }
            else
            {
                return ClearCache(false);
            }
        }

        /// <summary>
        /// Ends the session like ClearCache(bool) and replays the first listed value that shares a
        /// bit with the record, passing the listed value, not the recorded one, to SystemInput.
        /// Example: list {Up, Left} with Left recorded: Up fails the test and Left is raised. A
        /// null or empty list, or no match, ends the session without replay.
        /// </summary>
        public bool ClearCache(params TouchInputType[] _type)
        {
            bool res = false;
            if (isDetectingCache)
            {
                if ((requiredCacheType & TouchInputType.Touch) != 0)
                {
                    UnLockInput(TouchInputType.Touch);
                }
                if ((requiredCacheType & TouchInputType.Right) != 0)
                {
                    UnLockInput(TouchInputType.Right);
                }
                if ((requiredCacheType & TouchInputType.Left) != 0)
                {
                    UnLockInput(TouchInputType.Left);
                }
                if ((requiredCacheType & TouchInputType.Up) != 0)
                {
                    UnLockInput(TouchInputType.Up);
                }
                if ((requiredCacheType & TouchInputType.Down) != 0)
                {
                    UnLockInput(TouchInputType.Down);
                }

                isDetectingCache = false;
                cacheTimer = 0;
                requiredCacheType = TouchInputType.None;
                if (hasInputCached)
                {
                    TouchInputType cached = currentCacheType;
                    hasInputCached = false;
                    currentCacheType = TouchInputType.None;
                    if (_type != null)
                    {
                        for (int i = 0; i < _type.Length; ++i)
                        {
                            if ((_type[i] & cached) != 0)
                            {
                                SystemInput(_type[i]);
                                res = true;
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Timed form of the list overload. A stale record leads to
        /// ClearCache(TouchInputType.None), which C# binds to the single-value overload because
        /// that one applies without expanding params; it replays only a record equal to None.
        /// </summary>
        public bool ClearCache(float _time, params TouchInputType[] _type)
        {
            if (Time.time - _time <= cacheGotTime)
            {
                return ClearCache(_type);
            }
            else
            {
                return ClearCache(TouchInputType.None);
            }
        }

        /// <summary>
        /// Replays only when the record equals _type under ==, unlike the list overload, which
        /// tests shared bits. Update calls this with the recorded kind itself, so whatever was
        /// recorded matches there.
        /// </summary>
        public bool ClearCache(TouchInputType _type)
        {
            bool res = false;
            if (isDetectingCache)
            {
                if ((requiredCacheType & TouchInputType.Touch) != 0)
                {
                    UnLockInput(TouchInputType.Touch);
                }
                if ((requiredCacheType & TouchInputType.Right) != 0)
                {
                    UnLockInput(TouchInputType.Right);
                }
                if ((requiredCacheType & TouchInputType.Left) != 0)
                {
                    UnLockInput(TouchInputType.Left);
                }
                if ((requiredCacheType & TouchInputType.Up) != 0)
                {
                    UnLockInput(TouchInputType.Up);
                }
                if ((requiredCacheType & TouchInputType.Down) != 0)
                {
                    UnLockInput(TouchInputType.Down);
                }

                isDetectingCache = false;
                cacheTimer = 0;
                requiredCacheType = TouchInputType.None;
                if (hasInputCached)
                {
                    TouchInputType cached = currentCacheType;
                    hasInputCached = false;
                    currentCacheType = TouchInputType.None;
                    if (_type == cached)
                    {
                        SystemInput(_type);
                        return true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Applies the same time window as the other timed overloads, then the exact-match rule.
        /// </summary>
        public bool ClearCache(TouchInputType _type, float _time)
        {
            if (Time.time - _time <= cacheGotTime)
            {
                return ClearCache(_type);
            }
            else
            {
                return ClearCache(TouchInputType.None);
            }
        }

        /// <summary>
        /// True only while a session is open, something is recorded and that record shares a bit
        /// with _type, so a mask of several kinds asks about any of them.
        /// </summary>
        public bool HasCache(TouchInputType _type)
        {
            if (isDetectingCache && hasInputCached)
            {
                if ((currentCacheType & _type) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens a cache session. Any open session is ended first without replay, then each kind in
        /// _requireTypes is locked once, so swipes and taps of those kinds are recorded instead of
        /// raised. Update counts _autoTime down and ends the session through ClearCache once it
        /// drops below zero; the default Infinity stays Infinity after subtraction, so that session
        /// waits for an explicit ClearCache. Escape is never locked or recorded here. Passing None
        /// only ends the old session.
        /// </summary>
        public void CacheInput(TouchInputType _requireTypes, float _autoTime = Mathf.Infinity)
        {
            ClearCache(false);
            if (_requireTypes != TouchInputType.None)
            {
                if ((_requireTypes & TouchInputType.Touch) != 0)
                {
                    LockInput(TouchInputType.Touch);
                }
                if ((_requireTypes & TouchInputType.Right) != 0)
                {
                    LockInput(TouchInputType.Right);
                }
                if ((_requireTypes & TouchInputType.Left) != 0)
                {
                    LockInput(TouchInputType.Left);
                }
                if ((_requireTypes & TouchInputType.Up) != 0)
                {
                    LockInput(TouchInputType.Up);
                }
                if ((_requireTypes & TouchInputType.Down) != 0)
                {
                    LockInput(TouchInputType.Down);
                }

                isDetectingCache = true;
                cacheTimer = _autoTime;
                requiredCacheType = _requireTypes;
                // Reset so CacheTime does not report a record from an earlier session.
                cacheGotTime = 0;
            }
        }

        /// <summary>
        /// Session state: cacheTimer holds the seconds left before Update ends the session,
        /// requiredCacheType the kinds locked and recorded, currentCacheType and hasInputCached the
        /// single newest record, and isDetectingCache whether a session is open.
        /// </summary>
        private float cacheTimer = 0;
        private TouchInputType requiredCacheType = TouchInputType.None;
        private TouchInputType currentCacheType = TouchInputType.None;
        private bool hasInputCached = false;
        private bool isDetectingCache = false;
        private float cacheGotTime = 0;
        /// <summary>
        /// Registers this as the instance and zeroes every lock counter, so each load starts with
        /// all kinds unlocked.
        /// </summary>
        void Awake()
        {
            instance = this;
            shouldInverseLeftAndRight = false;
            Clear();
            ClearCache(false);
        }
        /// <summary>
        /// Unsubscribes from EasyTouch's static events; without this, those events would keep
        /// referencing and calling the destroyed component on later gestures.
        /// </summary>
        void OnDestroy()
        {
            EasyTouch.On_Swipe -= On_Swipe;
            EasyTouch.On_SimpleTap -= On_Tap;
            EasyTouch.On_DoubleTap -= On_Tap;
            EasyTouch.On_TouchStart -= On_TouchStart;
            EasyTouch.On_TouchUp -= On_TouchEnd;
            if (instance == this)
                instance = null;
        }

        /// <summary>
        /// Subscribes after Awake has reset the locks. Double taps are routed to On_Tap as well, so
        /// they are reported as Touch.
        /// </summary>
        void Start()
        {
            EasyTouch.On_Swipe += On_Swipe;
            EasyTouch.On_SimpleTap += On_Tap;
            EasyTouch.On_DoubleTap += On_Tap;
            EasyTouch.On_TouchStart += On_TouchStart;
            EasyTouch.On_TouchUp += On_TouchEnd;
        }



        private void On_TouchEnd(Gesture gesture)
        {
            isTouching = false;
        }

        /// <summary>
        /// Re-arms swipe handling for the new touch.
        /// </summary>
        private void On_TouchStart(Gesture gesture)
        {
            triggered = false;
            isTouching = true;
        }

        /// <summary>
        /// Handles only the first swipe callback of a touch. For each direction, an unlocked kind
        /// raises OnPlayerInput, while a locked kind is recorded into the cache if the session
        /// requires it and is otherwise dropped; OnPlayerTryingInput follows in every case.
        /// </summary>
        private void On_Swipe(Gesture _ges)
        {
            if (triggered)
                return;
            triggered = true;

            if (shouldInverseLeftAndRight)
            {
                if (_ges.swipe == EasyTouch.SwipeType.Left)
                {
                    _ges.swipe = EasyTouch.SwipeType.Right;
                }
                else if (_ges.swipe == EasyTouch.SwipeType.Right)
                {
                    _ges.swipe = EasyTouch.SwipeType.Left;
                }
            }

            switch (_ges.swipe)
            {
                case EasyTouch.SwipeType.Up:
                    {
                        if (!isUplocked)
                        {
                            if (OnPlayerInput != null)
                                OnPlayerInput(TouchInputType.Up);
                        }
                        else if (isDetectingCache && ((requiredCacheType & TouchInputType.Up) != 0))
                        {
                            // Same recording rule as SystemPutCache: the newest record overwrites
                            // any earlier one.
                            hasInputCached = true;
                            currentCacheType = TouchInputType.Up;
                            cacheGotTime = Time.time;
                        }

                        if (OnPlayerTryingInput != null)
                            OnPlayerTryingInput(TouchInputType.Up);
                        break;
                    }
                case EasyTouch.SwipeType.Down:
                    {
                        if (!isDownlocked)
                        {
                            if (OnPlayerInput != null)
                                OnPlayerInput(TouchInputType.Down);
                        }
                        else if (isDetectingCache && ((requiredCacheType & TouchInputType.Down) != 0))
                        {
                            hasInputCached = true;
                            currentCacheType = TouchInputType.Down;
                            cacheGotTime = Time.time;
                        }

                        if (OnPlayerTryingInput != null)
                            OnPlayerTryingInput(TouchInputType.Down);
                        break;
                    }
                case EasyTouch.SwipeType.Left:
                    {
                        if (!isLeftlocked)
                        {
                            if (OnPlayerInput != null)
                                OnPlayerInput(TouchInputType.Left);
                        }
                        else if (isDetectingCache && ((requiredCacheType & TouchInputType.Left) != 0))
                        {
                            hasInputCached = true;
                            currentCacheType = TouchInputType.Left;
                            cacheGotTime = Time.time;
                        }

                        if (OnPlayerTryingInput != null)
                            OnPlayerTryingInput(TouchInputType.Left);
                        break;
                    }
                case EasyTouch.SwipeType.Right:
                    {
                        if (!isRightlocked)
                        {
                            if (OnPlayerInput != null)
                                OnPlayerInput(TouchInputType.Right);
                        }
                        else if (isDetectingCache && ((requiredCacheType & TouchInputType.Right) != 0))
                        {
                            hasInputCached = true;
                            currentCacheType = TouchInputType.Right;
                            cacheGotTime = Time.time;
                        }

                        if (OnPlayerTryingInput != null)
                            OnPlayerTryingInput(TouchInputType.Right);
                        break;
                    }
                // Other swipe types produce nothing but still use up this touch's single swipe,
                // because triggered was already set.
                default: break;
            }
        }

        /// <summary>
        /// A tap over a UI object, as the EventSystem reports it, skips the Touch input, the cache
        /// and OnPlayerTryingInput, but the focus-area check runs in both branches.
        /// </summary>
        private void On_Tap(Gesture _ges)
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                if (!isTouchlocked)
                {
                    if (OnPlayerInput != null)
                    {
                        OnPlayerInput(TouchInputType.Touch);
                    }
                }
                else if (isDetectingCache && ((requiredCacheType & TouchInputType.Touch) != 0))
                {
                    hasInputCached = true;
                    currentCacheType = TouchInputType.Touch;
                    cacheGotTime = Time.time;
                }

                if (OnPlayerTryingInput != null)
                    OnPlayerTryingInput(TouchInputType.Touch);

                // Runs after the Touch handling, so listeners see OnPlayerInput or the cache
                // update before OnPlayerClickedFocusArea.
                if (clickMustPassFocusArea && focusArea.Contains(_ges.position))
                {
                    if (OnPlayerClickedFocusArea != null)
                    {
                        OnPlayerClickedFocusArea();
                    }
                }
            }
            else
            {
                if (clickMustPassFocusArea && focusArea.Contains(_ges.position))
                {
                    if (OnPlayerClickedFocusArea != null)
                    {
                        OnPlayerClickedFocusArea();
                    }
                }
            }
        }

        /// <summary>
        /// Escape comes only from the keyboard key here, with no cache and no OnPlayerTryingInput;
        /// GetKeyDown is true only on the frame the key goes down.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !isEscapelocked)
            {
                if (OnPlayerInput != null)
                    OnPlayerInput(TouchInputType.Escape);
            }

            if (isDetectingCache)
            {
                // Counts the session down by frame time. Once it drops below zero,
                // ClearCache(currentCacheType) replays the record, because a record equals itself,
                // or ends the session without replay when nothing was recorded. Example: _autoTime
                // 0.3 at 60 frames per second ends after about 19 frames.
                cacheTimer -= Time.deltaTime;
                if (cacheTimer < 0)
                {
                    ClearCache(currentCacheType);
                }
            }
        }
    }
}
