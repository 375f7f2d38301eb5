// Stand-in for Unity's UI and event system (UnityEngine.UI: Graphic, Text, Image, Button, ScrollRect;
// UnityEngine.EventSystems: the pointer and drag handler interfaces, PointerEventData, EventTrigger).
// State only: the player's "texts" command reads Text, and its "click"/"down"/"up" commands call the
// handlers.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>
        /// In this stub, SetNativeSize does nothing. In Unity, it resizes the RectTransform to the
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class ScrollRect : Behaviour
    {
        public bool inertia = true;
        public bool horizontal = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IEventSystemHandler
    {
    }

    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
    }

    /// <summary>The pointer entries the inspector sets: each entry's callback runs on its event.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Here the callback takes no argument. Unity's TriggerEvent is a
        /// UnityEvent&lt;BaseEventData&gt; and passes the event data to each listener.
        /// </summary>
        [System.Serializable]
        public class TriggerEvent : UnityEvent
        {
        }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }

        public System.Collections.Generic.List<Entry> triggers = new System.Collections.Generic.List<Entry>();

        public void OnPointerDown(PointerEventData eventData)
        {
            execute(EventTriggerType.PointerDown);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            execute(EventTriggerType.PointerUp);
        }

        /// <summary>
        /// Only down and up are routed in this stub. Unity's EventTrigger handles every pointer,
        /// drag and other event type.
        /// </summary>
        private void execute(EventTriggerType id)
        {
            foreach (Entry e in triggers)
                if (e.eventID == id)
                    e.callback.Invoke();
        }
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
