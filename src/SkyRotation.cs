/*
 * Spins the transform continuously, using rotateAxis times rotateSpeed as Euler degrees per
 * second. The product is fixed in Awake, so later changes have no effect.
 */
using UnityEngine;

public class SkyRotation : MonoBehaviour
{
    [SerializeField]
    private Vector3 rotateAxis;

    [SerializeField]
    private float rotateSpeed;

    private Vector3 constTemp;

    private Transform cachedTransform;

    private void Awake()
    {
        cachedTransform = transform;
        constTemp = rotateAxis * rotateSpeed;
    }

    private void Update()
    {
        cachedTransform.Rotate(constTemp * Time.deltaTime);
    }
}
