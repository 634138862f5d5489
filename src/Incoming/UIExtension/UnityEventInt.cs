/*
 * A concrete serializable UnityEvent<int>, so int events can be wired in the Inspector.
 */
using UnityEngine;

namespace Incoming.UIExtension
{
    [System.Serializable]
    public class UnityEventInt : UnityEngine.Events.UnityEvent<int>
    {

    }
}
