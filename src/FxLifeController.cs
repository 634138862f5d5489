/*
 * Deactivates an effect object a set time after each enable by scheduling Kill through
 * InvokeController under a per-instance key, so a re-enable resets the pending timer instead of
 * adding a second one; looping effects schedule nothing.
 */
using UnityEngine;

/// <summary>
/// 使Fx具有生命，到时后隐藏GameObject。
/// </summary>
public class FxLifeController : MonoBehaviour
{
    [SerializeField]
    private float lifeTime;//描述总生命长度，0表示取粒子系统的总时长
    private GameObject cachedGameObject;
    public bool isLoop;   //无限循环
    public bool onluDeactive;
    private string hash;
    // Use this for initialization
    void Awake()
    {
        hash = "Kill" + GetHashCode();
        cachedGameObject = gameObject;
        // A zero lifetime falls back to the ParticleSystem's duration + start delay + start
        // lifetime, e.g. 2 + 0.5 + 1 = 3.5 seconds; this needs a ParticleSystem on the same
        // object.
        if (lifeTime == 0 && !isLoop)
        {
            ParticleSystem particleSystem = GetComponent<ParticleSystem>();
            lifeTime = particleSystem.duration + particleSystem.startDelay + particleSystem.startLifetime;
        }
    }

    void OnEnable()
    {
        if (!isLoop)
            InvokeController.Call(hash, lifeTime, Kill);
    }

    private void Kill()
    {
        if (!onluDeactive)
        {
            transform.parent = null;
            cachedGameObject.SetActive(false);
        }
        else
        {
            cachedGameObject.SetActive(false);
        }
    }
}
