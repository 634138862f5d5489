// Stands in for Thinksquirrel's CameraShake (with this project's CameraShakeValue overload): the camera does not shake.
using PelreVio;
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        public static void Shake()
        {
        }

        public static void Shake(int _numberOfShakes, Vector3 _shakeAmount, Vector3 _rotationAmount, float _distance, float _speed, float _decay, float _guiShakeModifier, bool _multiplyByTimeScale)
        {
        }

        public static void Shake(ref CameraShakeValue _value)
        {
        }

        public static void CancelShake()
        {
        }
    }
}
