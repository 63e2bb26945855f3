/*
 * A clickable control whose confirm step is empty, so only OnClicked subscribers react to it.
 */
using UnityEngine;


public class OpChoose : EventHandleControll {

    public override void OnConfirm()
    {
        
    }
}
