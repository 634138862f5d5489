/*
 * Plays the particle system p each time the player lands from a fast fall, subscribing on enable
 * and unsubscribing on disable.
 */
using UnityEngine;

namespace PelreVio.Effects
{
    public class FastFallPrefabs : MonoBehaviour
    {
        public ParticleSystem p;

        void OnEnable()
        {
            Player.instance.event_OnFastFallLanding += Instance_onLand;
        }

        void OnDisable()
        {
            if(Player.instance != null)Player.instance.event_OnFastFallLanding -= Instance_onLand;
        }

        void Instance_onLand(float obj)
        {
            p.Play();
        }
    }
}
