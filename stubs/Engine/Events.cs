// Stand-in for Unity's UnityEngine.Events and UnityEngine.EventSystems: only the members the
// project's scripts call. Pointer events are handed in by the player stand-in.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Middle }

        public Vector2 delta;
        public Vector2 scrollDelta;
        public bool dragging;
        public InputButton button;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IScrollHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
