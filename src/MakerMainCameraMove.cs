/*
 * Moves an editor camera along the current ground cube's path and orbits it from EasyTouch
 * gestures. One-finger swipes are projected onto the path's on-screen direction and change
 * curDistance. GroundCube.GetPositionForNonePlayer turns curDistance into a position and heading
 * for cachedParentTransform, while two-finger swipes rotate cachedRotateParentTransform. Swipes
 * are ignored while no cube is current or a UI object is selected. BeginFollow and EndFollow
 * switch Update to tracking the edited object, keeping the gap recorded at BeginFollow.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public sealed class MakerMainCameraMove : MonoBehaviour
{
    /// <summary>
    /// Scales the signed swipe length in EasyTouch_On_Drag into the change of curDistance.
    /// </summary>
    public float sceitive;

    /// <summary>
    /// Degrees of yaw per unit of horizontal two-finger swipe delta; sceitiveRotateY does the same
    /// for pitch from vertical delta.
    /// </summary>
    public float sceitiveRotateX;

    public float sceitiveRotateY;

    /// <summary>
    /// Distance passed to GetPositionForNonePlayer; every update here clamps it to
    /// 0..cubeTotalLength of the current cube.
    /// </summary>
    [System.NonSerialized]
    public float curDistance;
    
    /// <summary>
    /// Receives the position and yaw-only heading along the path, while cachedRotateParentTransform
    /// receives the orbit rotation.
    /// </summary>
    public Transform cachedParentTransform;

    public Transform cachedRotateParentTransform;

    /// <summary>
    /// Used only to convert the path direction into camera space, so a swipe can be measured
    /// against where the path runs on screen.
    /// </summary>
    public Transform cachedCameraTransform;

    /// <summary>
    /// Handlers are added in OnEnable() and removed in OnDisable(), so input resumes after the
    /// object is disabled and enabled again.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
        EasyTouch.On_Swipe += new EasyTouch.SwipeHandler(EasyTouch_On_Drag);
        EasyTouch.On_SwipeEnd += new EasyTouch.SwipeEndHandler(EasyTouch_On_SwipeEnd);
        EasyTouch.On_Swipe2Fingers += EasyTouch_On_Swipe2Fingers;
    }
    void OnDisable()
    {
        EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
        EasyTouch.On_Swipe -= EasyTouch_On_Drag;
        EasyTouch.On_Swipe2Fingers -= EasyTouch_On_Swipe2Fingers;
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
    }

    private void EasyTouch_On_Swipe2Fingers(Gesture gesture)
    {
        // Any user gesture stops a running springTween, so the tween can no longer move the camera
        // once the user takes over.
        if (springTween != null)
        {
            if (springTween.IsPlaying())
            {
                springTween.Kill();
            }
            springTween = null;
        }

        if (MakerUtility.instance.curCube != null
                            && EventSystem.current.currentSelectedGameObject == null)
        {
            float xRotate = gesture.deltaPosition.x * sceitiveRotateX;
            float yRotate = gesture.deltaPosition.y * sceitiveRotateY;

            // Yaw turns about world up and pitch about the local X axis, so the horizon stays
            // level however far the user orbits.
            cachedRotateParentTransform.Rotate(new Vector3(0, xRotate, 0), Space.World);
            cachedRotateParentTransform.Rotate(new Vector3(yRotate, 0, 0), Space.Self);

        }
    }

    private void EasyTouch_On_TouchDown(Gesture gesture)
    {
        if (springTween != null)
        {
            if (springTween.IsPlaying())
            {
                springTween.Kill();
            }
            springTween = null;
        }
    }

    private void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        if (gesture.touchCount == 1)
        {
        }
    }

    private DG.Tweening.Tweener springTween;

    /// <summary>
    /// The path direction at curDistance is flattened, projected onto the camera's view plane and
    /// taken into camera space, so its x and y give roughly its on-screen direction. The swipe is
    /// then projected onto that direction, and the dot product gives the sign. Example: sceitive
    /// 0.1 and a 10-pixel swipe along the on-screen path direction give length 10 and delta.z 1, so
    /// curDistance drops by 1.
    /// </summary>
    private void EasyTouch_On_Drag(Gesture gesture)
    {
        if (gesture.touchCount == 1
            && MakerUtility.instance.curCube != null
            && EventSystem.current.currentSelectedGameObject == null)
        {
            Vector3 pos, dir;
            MakerUtility.instance.curCube.GetPositionForNonePlayer(curDistance, out pos, out dir);
            // Zeroing y keeps the heading horizontal, so a sloped path never tilts the camera rig.
            dir.y = 0;
            Vector3 vec = cachedCameraTransform.InverseTransformVector(Vector3.ProjectOnPlane(dir, cachedCameraTransform.forward)).normalized;
            float length = Vector3.Project(gesture.deltaPosition, vec).magnitude;
            if (Vector2.Dot(gesture.deltaPosition, vec) < 0)
            {
                length = -length;
            }

            Vector3 delta = new Vector3(0, 0, length * sceitive);

            curDistance -= delta.z;

            // Clamping first and only then querying the cube keeps the lookup inside the cube's
            // length, so the camera stops at either end.
            curDistance = Mathf.Clamp(curDistance, 0, MakerUtility.instance.curCube.cubeTotalLength);
            MakerUtility.instance.curCube.GetPositionForNonePlayer(curDistance, out pos, out dir);

            cachedParentTransform.position = pos;
            dir.y = 0;
            // The direction is flattened again, so the rig is yawed to the path but never pitched
            // or rolled by it.
            cachedParentTransform.rotation = Quaternion.LookRotation(dir);
        }
    }

    private bool shouldFollow;

    /// <summary>
    /// Distance gap between the edited object and the camera, recorded when following begins and
    /// kept while following.
    /// </summary>
    private float followDisOffset;

    /// <summary>
    /// The edited object's offset when following began; subtracting it means only later offset
    /// changes move the camera sideways.
    /// </summary>
    private Vector3 followOffsetOffset = Vector3.zero;

    /// <summary>
    /// While following, the camera keeps its recorded distance gap to curEditingObject. Example:
    /// object at 50 and camera at 40 when BeginFollow ran, then the object is dragged to 60, so
    /// curDistance becomes 50.
    /// </summary>
    private void Update()
    {
        if (shouldFollow && MakerUtility.instance.curCube != null && MakerUtility.instance.curEditingObject != null)
        {

            curDistance = MakerUtility.instance.curEditingObject.distance - followDisOffset;
            curDistance = Mathf.Clamp(curDistance, 0, MakerUtility.instance.curCube.cubeTotalLength);

            Vector3 pos, dir;
            MakerUtility.instance.curCube.GetPositionForNonePlayer(curDistance,
                MakerUtility.instance.curEditingObject.offset - followOffsetOffset,
                out pos, out dir);

            cachedParentTransform.position = pos;
            dir.y = 0;
            cachedParentTransform.rotation = Quaternion.LookRotation(dir);
        }
    }

    public void BeginFollow()
    {
            shouldFollow = true;
            // Requires curEditingObject to be set, since its distance and offset are read
            // immediately.
            followDisOffset = MakerUtility.instance.curEditingObject.distance - curDistance;
            followOffsetOffset = MakerUtility.instance.curEditingObject.offset;
            if (springTween != null)
            {
                if (springTween.IsPlaying())
                {
                    springTween.Kill();
                }
                springTween = null;
            }
    }

    /// <summary>
    /// Stops tracking and snaps the rig back onto the path centre through the overload without
    /// offset, so any sideways shift built up while following is dropped. curCube must be set.
    /// </summary>
    public void EndFollow()
    {
       
            shouldFollow = false;
            curDistance = Mathf.Clamp(curDistance, 0, MakerUtility.instance.curCube.cubeTotalLength);

            Vector3 pos, dir;
            MakerUtility.instance.curCube.GetPositionForNonePlayer(curDistance, out pos, out dir);

            cachedParentTransform.position = pos;
            dir.y = 0;
            cachedParentTransform.rotation = Quaternion.LookRotation(dir);
    }
}
