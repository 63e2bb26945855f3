using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Re-raises pointer down and up on its object as OnClickDown and OnClickUp. Vedio2D uses these to
/// stop and then resync progress-bar updates around a drag.
/// </summary>
public class ProgressEvent : MonoBehaviour,IEventSystemHandler,IPointerDownHandler,IPointerUpHandler
{
    public event VoidDelegate OnClickDown;
    public event VoidDelegate OnClickUp;
    public void OnPointerUp(PointerEventData data)
    {
        if (null != OnClickUp)
        {
            OnClickUp();
        }
    }
    public void OnPointerDown(PointerEventData data)
    {
        if (null != OnClickDown)
        {
            OnClickDown();
        }
    }
}
