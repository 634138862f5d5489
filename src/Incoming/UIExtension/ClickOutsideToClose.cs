/*
 * Hides its GameObject on the first frame the pointer is not over a UI object, as reported by the
 * EventSystem that was current at enable time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Incoming.UIExtension
{
    public class ClickOutsideToClose : MonoBehaviour
    {
        private EventSystem temp;
        private void OnEnable()
        {
            this.temp = EventSystem.current;
        }

        private void Update()
        {
            if (temp.IsPointerOverGameObject() == false)
                this.gameObject.SetActive(false);
        }
    }
}
