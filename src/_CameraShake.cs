/*
 * Puts a library camera-shake component under the Utilities add-component menu.
 */
using UnityEngine;

[AddComponentMenu("Utilities/Camera Shake")]
public class _CameraShake : ThinksquirrelSoftware.Utilities.CameraShake {

}
