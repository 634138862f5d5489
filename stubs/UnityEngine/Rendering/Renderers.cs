// Stands in for the Unity engine: renderers, mesh filter, particles, lights and audio components; they keep what is set on them and draw or play nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[] { new Material() };
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startDelay;
        public float startLifetime = 5f;
        public bool isPlaying;

        public void Play()
        {
            Play(true);
        }

        public void Play(bool _withChildren)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool _withChildren)
        {
            isPlaying = false;
        }

        /// <summary>
        /// Clear does nothing in this stub; in Unity it removes the particles the system has
        /// emitted.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class Light : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip _clip, Vector3 _position, float _volume)
        {
        }
    }
}
