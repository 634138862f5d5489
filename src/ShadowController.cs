/*
 * Each LateUpdate, after movement has run, places this object under the followed transform at the
 * fixed height oriHeight, ignoring the target's height and rotation.
 */
using UnityEngine;

public class ShadowController:MonoBehaviour
{
    [SerializeField]
    private Transform followTransform;
    private Transform thisTransform;
    [SerializeField]
    private float oriHeight;
    void Start()
    {
        thisTransform = transform;
    }
    void LateUpdate()
    {
        thisTransform.position = new Vector3(followTransform.position.x, oriHeight, followTransform.position.z);
    }
}
