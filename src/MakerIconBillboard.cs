/*
 * Each frame turns cachedTrans to face along the line from the camera through it, then replaces
 * that rotation's yaw with the camera's yaw.
 */
using UnityEngine;

public class MakerIconBillboard : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTrans;

    [SerializeField]
    private Transform cachedTrans;

    void Update()
    {
        var euler = Quaternion.LookRotation(cachedTrans.position - cameraTrans.position).eulerAngles;
        // Copying the camera's yaw keeps the icon's heading matched to the camera's, while pitch
        // still follows the camera-to-icon line.
        euler.y = cameraTrans.eulerAngles.y;
        cachedTrans.eulerAngles = euler;
    }
}
