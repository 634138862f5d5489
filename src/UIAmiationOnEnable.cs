/*
 * Shows an object by activating it and setting the animator's Active bool. It hides the object by
 * clearing that bool, then deactivating it after _time through InvokeController, under a key built
 * from this component's hash code.
 */
using UnityEngine;

public class UIAmiationOnEnable : MonoBehaviour
{
    [SerializeField]
    private Animator cachedAnimator;
    /// <summary>
    /// -1 marks the Active hash as not yet computed; it is filled in on first use.
    /// </summary>
    int hashActive = -1;
    public void SetActive()
    {
        // A pending deactivation from Disable is cancelled, so the shown object stays on.
        InvokeController.RemoveCall(this.GetHashCode().ToString());
        this.gameObject.SetActive(true);
        if (hashActive == -1)
        {
            hashActive = Animator.StringToHash("Active");
        }
        cachedAnimator.SetBool(hashActive, true);
    }
    public void Disable(float _time)
    {
        if (hashActive == -1)
        {
            hashActive = Animator.StringToHash("Active");
        }
        cachedAnimator.SetBool(hashActive, false);
        InvokeController.Call(this.GetHashCode().ToString(), _time, () =>
        {
            this.gameObject.SetActive(false);
        }, false);
    }
}
