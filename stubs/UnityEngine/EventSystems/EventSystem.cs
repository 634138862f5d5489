// Stands in for the Unity engine: the UI event system (UIBehaviour, EventSystem, raycasters, pointer data, handler interfaces).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// There is no UI raycast: the pointer is never over a UI object, and selection changes only through
    /// SetSelectedGameObject.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected != null ? selected : null; }
        }

        /// <summary>
        /// Only stores the object; Unity also sends deselect to the old selection and select to the
        /// new one, which this stub never does.
        /// </summary>
        public void SetSelectedGameObject(GameObject _selected)
        {
            selected = _selected;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }
    }

    public class BaseRaycaster : UIBehaviour
    {
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem _eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;

        public PointerEventData(EventSystem _eventSystem) : base(_eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData _eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData _eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData _eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData _eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData _eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData _eventData);
    }
}
