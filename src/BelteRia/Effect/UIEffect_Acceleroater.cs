/*
 * Component that holds a target transform reference and a private previous-acceleration vector,
 * and defines no methods.
 */
using UnityEngine;
using DG.Tweening;
namespace BelteRia.Effect
{
    public class UIEffect_Acceleroater : MonoBehaviour
    {

        public Transform attachedTransform;

        private Vector3 preAcceleration;


    }
}
