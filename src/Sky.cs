using UnityEngine;

/// <summary>
/// The base class of skies
/// </summary>
public class Sky : MonoBehaviour
{
    /// <summary>
    /// Both hooks do nothing by default, so a sky overrides only the states it reacts to.
    /// </summary>
    public virtual void SwitchToNervous()
    { 
    }

    public virtual void SwitchToNormal()
    { 
    }
}
