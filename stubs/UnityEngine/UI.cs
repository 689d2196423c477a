// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and its event
// system (UnityEngine.EventSystems): the widgets the game's views hold, and the pointer click
// that ExecuteEvents sends to a Button.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler =
            (h, data) => h.OnPointerClick((PointerEventData)data);

        /// <summary>Sends the event to each handler on the object; false when none takes it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : class, IEventSystemHandler
        {
            bool any = false;
            if (target == null) return false;
            foreach (T h in target.GetComponents<T>())
            {
                functor(h, eventData);
                any = true;
            }
            return any;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        /// <summary>
        /// Estimated as characters times font size, where Unity measures the font's glyphs: "OK" at
        /// size 14 gives 28.
        /// </summary>
        public float preferredWidth { get { return (text ?? "").Length * fontSize; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Does nothing in this stub; Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void OnCloned() { onClick = new ButtonClickedEvent(); }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled) onClick.Invoke();
        }
    }

    public class InputField : Behaviour
    {
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 spacing;
    }
}
