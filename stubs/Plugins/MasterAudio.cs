// Stands in for Dark Tonic's MasterAudio: no sound plays.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static float PlaylistMasterVolume { get; set; }

        public static PlaySoundResult PlaySound(string _soundGroupName)
        {
            return new PlaySoundResult();
        }

        public static void PlaySoundAndForget(string _soundGroupName)
        {
        }

        public static void PlaySound3DAtTransform(string _soundGroupName, Transform _sourceTrans)
        {
        }

        public static void FireCustomEvent(string _customEventName, Vector3 _eventOrigin)
        {
        }

        public static void RemoveCustomEventReceiver(EventSounds _receiver)
        {
        }

        public static void StopAllPlaylists()
        {
        }

        public static void MuteAllPlaylists()
        {
        }

        public static void UnmuteAllPlaylists()
        {
        }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation = new SoundGroupVariation();
    }

    public class SoundGroupVariation
    {
        public void Stop(bool _stopEndDetection)
        {
        }

        public void FadeOutNow(float _fadeTime)
        {
        }
    }

    public class EventSounds : MonoBehaviour
    {
    }
}
