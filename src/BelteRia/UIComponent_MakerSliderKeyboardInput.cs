/*
 * Declares a serializable int UnityEvent that can be set in the inspector, and a component whose
 * static curHover slot is shared by all instances.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace BelteRia
{
    [System.Serializable]
    public class UnityIntEvent : UnityEngine.Events.UnityEvent<int>
    {
    }

    public class UIComponent_MakerSliderKeyboardInput : UIComponent, IPointerEnterHandler, IPointerExitHandler
    {
        public static UIComponent_MakerSliderKeyboardInput curHover = null;
        private int cacheNumber;

        public UnityIntEvent OnCachedNumberChanged;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
        }

        void OnDisable()
        {
            // Clears curHover only when this instance holds it, leaving another instance's entry
            // in place.
            if (curHover == this)
                curHover = null;
        }

        void Update()
        {
        }
    }
}
