/*
 * Forwards each trigger-enter collider to an inspector-assigned UnityEvent; the serializable
 * Collider-typed subclass lets Unity show it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Event_OnTriggerEnter : MonoBehaviour
{
    public UnityEvent_OnTriggerEnter eventOnTriggerEnter;

    void OnTriggerEnter(Collider _c)
    {
        eventOnTriggerEnter.Invoke(_c);
    }
}

[System.Serializable]
public class UnityEvent_OnTriggerEnter : UnityEvent<Collider>
{
}
