using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The scene's pointer and touch input. Drags and scrolls arrive through the event system; pinch and
/// two-finger moves are read from the touches each frame.
/// </summary>
public class InteractionManager : Manager, IDragHandler, IScrollHandler
{
    public UnityAction<PointerEventData> OnDragEvent;
    public UnityAction<PointerEventData> OnScrollEvent;
    public UnityAction<float> OnTouchScaleEvent;
    public UnityAction<Vector2> OnDoubleTouchMoveEvent;

    public void OnDrag(PointerEventData eventData)
    {
        OnDragEvent?.Invoke(eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        OnScrollEvent?.Invoke(eventData);
    }

    private void Update()
    {
        if (Input.touchCount == 2)
        {
            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);
            float distance = Vector2.Distance(first.position, second.position);
            float lastDistance = Vector2.Distance(first.position - first.deltaPosition, second.position - second.deltaPosition);
            // Pixels are scaled down so one frame's zoom stays well under the 0.5 that CameraManager
            // reads as the camera having been moved by something else.
            OnTouchScaleEvent?.Invoke((distance - lastDistance) * 0.01f);
            OnDoubleTouchMoveEvent?.Invoke((first.deltaPosition + second.deltaPosition) * 0.5f);
        }
    }
}
