/*
 * On disable, lazily fetches the ParticleSystem on this object, removes its live particles and
 * stops it.
 */
using UnityEngine;

public class ParticleHelper:MonoBehaviour
{
    ParticleSystem thisParticleSystem;
    void OnDisable()
    {
        if (thisParticleSystem == null)
        {
            thisParticleSystem = GetComponent<ParticleSystem>();
        }
        thisParticleSystem.Clear();
        thisParticleSystem.Stop();

    }
}
