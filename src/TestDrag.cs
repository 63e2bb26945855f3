/*
 * Logs the value of the Slider on the same object when it is pressed and released, and raises that
 * value by 0.01 every frame; the Slider clamps it to its range.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TestDrag: MonoBehaviour, IPointerDownHandler,IPointerUpHandler 
{
    Slider me;
    void Awake()
    {
        me = gameObject.GetComponent<Slider>();
    }
    public void OnPointerUp(PointerEventData data)
    {
        print("OnPointerUp:" + me.value);
    }

    public void OnPointerDown(PointerEventData data)
    {
        print("OnPointerDown:" + me.value);
    }
    void Update()
    {
        float value = me.value;
        value += 0.01f;
        me.value = value;
    }
    
}
