// Stands in for the EasyTouch plug-in: the host's typed swipes and taps raise its gesture events.
using UnityEngine;

public class Gesture
{
    public EasyTouch.SwipeType swipe;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float actionTime;
    public int touchCount = 1;
}

public class EasyTouch : MonoBehaviour
{
    public enum SwipeType
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void SimpleTapHandler(Gesture gesture);
    public delegate void DoubleTapHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);
    public delegate void Swipe2FingersHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event SimpleTapHandler On_SimpleTap;
    public static event DoubleTapHandler On_DoubleTap;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;
    public static event Swipe2FingersHandler On_Swipe2Fingers;

    public static EasyTouch instance;

    private static Vector2 fingerPosition;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Typed swipes are straight, so no tolerance applies.
    /// </summary>
    public static void SetSwipeTolerance(float _tolerance)
    {
    }

    public static Vector2 GetFingerPosition(int _fingerIndex)
    {
        return fingerPosition;
    }

    /// <summary>
    /// One finger swiping a fifth of the screen from its centre: TouchStart, Swipe, SwipeEnd, TouchUp.
    /// </summary>
    public static void RaiseSwipe(SwipeType _swipe)
    {
        DropDestroyed();
        float size = Screen.height * 0.2f;
        Vector2 delta = _swipe == SwipeType.Left ? new Vector2(-size, 0) : _swipe == SwipeType.Right ? new Vector2(size, 0)
            : new Vector2(0, _swipe == SwipeType.Up ? size : -size);
        Vector2 start = new Vector2(Screen.width, Screen.height) * 0.5f;
        if (On_TouchStart != null)
        {
            On_TouchStart(Touch(start, Vector2.zero, 0));
        }
        if (On_Swipe != null)
        {
            On_Swipe(Touch(start + delta, delta, 0.1f, _swipe));
        }
        if (On_SwipeEnd != null)
        {
            On_SwipeEnd(Touch(start + delta, delta, 0.1f, _swipe));
        }
        if (On_TouchUp != null)
        {
            On_TouchUp(Touch(start + delta, Vector2.zero, 0.1f, _swipe));
        }
    }

    /// <summary>
    /// A short touch at _position: TouchStart, TouchDown, TouchUp, then SimpleTap or DoubleTap.
    /// </summary>
    public static void RaiseTap(Vector2 _position, bool _double)
    {
        DropDestroyed();
        if (On_TouchStart != null)
        {
            On_TouchStart(Touch(_position, Vector2.zero, 0));
        }
        if (On_TouchDown != null)
        {
            On_TouchDown(Touch(_position, Vector2.zero, 0.05f));
        }
        if (On_TouchUp != null)
        {
            On_TouchUp(Touch(_position, Vector2.zero, 0.1f));
        }
        if (!_double && On_SimpleTap != null)
        {
            On_SimpleTap(Touch(_position, Vector2.zero, 0.1f));
        }
        if (_double && On_DoubleTap != null)
        {
            On_DoubleTap(Touch(_position, Vector2.zero, 0.1f));
        }
    }

    /// <summary>
    /// Scripts unsubscribe in OnDestroy, which a fresh boot of the player does not send to the last
    /// world's scripts; their handlers are dropped here instead.
    /// </summary>
    private static void DropDestroyed()
    {
        On_TouchStart = Live(On_TouchStart);
        On_TouchDown = Live(On_TouchDown);
        On_TouchUp = Live(On_TouchUp);
        On_SimpleTap = Live(On_SimpleTap);
        On_DoubleTap = Live(On_DoubleTap);
        On_Swipe = Live(On_Swipe);
        On_SwipeEnd = Live(On_SwipeEnd);
    }

    private static T Live<T>(T _handlers) where T : System.Delegate
    {
        if (_handlers != null)
        {
            foreach (System.Delegate d in _handlers.GetInvocationList())
            {
                Object owner = d.Target as Object;
                if ((object)owner != null && owner == null)
                {
                    _handlers = (T)System.Delegate.Remove(_handlers, d);
                }
            }
        }
        return _handlers;
    }

    private static Gesture Touch(Vector2 _position, Vector2 _delta, float _actionTime, SwipeType _swipe = SwipeType.None)
    {
        fingerPosition = _position;
        return new Gesture { position = _position, deltaPosition = _delta, actionTime = _actionTime, swipe = _swipe };
    }
}
