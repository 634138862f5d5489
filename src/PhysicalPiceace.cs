/*
 * A debris piece that records its local pose when enabled and hands control to physics, then on
 * disable restores that pose and freezes the rigidbody so the next enable starts from the same
 * place.
 */
using UnityEngine;

public class PhysicalPiceace:MonoBehaviour
{
    public Rigidbody attachedRigidBody;
    public ParticleSystem attachedParticles;
    private Vector3 oriLocalPosition;
    private Quaternion oriLocalRotation;

    public void OnEnable()
    {
        oriLocalPosition = transform.localPosition;
        oriLocalRotation = transform.localRotation;
        attachedRigidBody.WakeUp();
        attachedRigidBody.isKinematic = false;
    }

    public void OnDisable()
    {
        transform.localPosition = oriLocalPosition;
        transform.localRotation = oriLocalRotation;
        attachedRigidBody.isKinematic = true;
        attachedRigidBody.Sleep();
    }

    public void OnCollisionEnter(Collision _c)
    {
        if(_c.contacts != null && _c.contacts.Length > 0)
        {
            // The particle effect is moved to the first contact point and played with its
            // children.
            attachedParticles.transform.position =  _c.contacts[0].point;
            attachedParticles.Play(true);
        }
    }
}
