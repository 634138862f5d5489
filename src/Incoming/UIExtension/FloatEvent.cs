/*
 * A serializable UnityEvent with one float argument, so it can be set up in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Incoming.UIExtension
{
    [System.Serializable]
    public class FloatEvent : UnityEvent<float>
    {
    }
}
