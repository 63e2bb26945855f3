/*
 * Turns a UI pointer click into the OnClicked event followed by the subclass's OnConfirm.
 * Subscribers run first, and OnConfirm runs even when there are none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void VoidDelegate();

public abstract class EventHandleControll : MonoBehaviour, IPointerClickHandler {
    public event VoidDelegate OnClicked;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClicked != null)
        {
            OnClicked();
        }
        OnConfirm();
        Debug.Log("On Clicked");
    }
    // 确认事件
    public abstract void OnConfirm();
}
