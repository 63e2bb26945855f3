/*
 * Shows device input in the UI. Start subscribes to all eight events of the assigned
 * IGetDevieData, so DeviceData must be set before Start runs. Reset, Return and Confirm tint their
 * buttons red while held, and Left and Right flash their buttons red for 0.3 seconds. Update
 * copies the device's Euler angle onto this object's rotation every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestBlue : MonoBehaviour
{
    /// <summary>
    /// 数据接口实例
    /// </summary>
    public IGetDevieData DeviceData;

    public Button BtnReset;
    public Button BtnReturn;
    public Button BtnConfirm;
    public Button BtnOnLeft;
    public Button BtnOnRight;
    private Coroutine CorLeft = null;
    private Coroutine CorRight = null;


    private readonly Color OnColor = Color.red;




    /// <summary>
    /// Sets red on press and white on release. The else-if covers the only other bool value, so
    /// every call sets one of the two colours.
    /// </summary>
    private void OnPressDown(Button btn, bool isPressDown)
    {
        if (isPressDown==true)
        {
            btn.image.color = OnColor;
        }
        else if (isPressDown==false)
        {
            btn.image.color = Color.white;
        }
    }

    private void OnResetPressDown() { OnPressDown(BtnReset, true); }
    private void OnResetPressUp() { OnPressDown(BtnReset, false); }

    private void OnReturnPressDown() { OnPressDown(BtnReturn, true); }
    private void OnReturnPressUp() { OnPressDown(BtnReturn, false); }

    private void OnConfirmPressDown() { OnPressDown(BtnConfirm, true); }
    private void OnConfirmPressUp() { OnPressDown(BtnConfirm, false); }

    /// <summary>
    /// A repeat pulse first stops the running flash, so only one coroutine owns the button colour,
    /// and the new one restarts the full 0.3 seconds.
    /// </summary>
    private void OnLeft() 
    {
        if (CorLeft!=null)
        {
            StopCoroutine(CorLeft);
            CorLeft = null;
        }
        CorLeft = StartCoroutine(CorOnLeft());

    }
    private void OnRight()
    {
        if (CorRight != null)
        {
            StopCoroutine(CorRight);
            CorRight = null;
        }
        CorRight = StartCoroutine(CorOnRight());

    }

    /// <summary>
    /// Clears CorLeft itself at the end, so OnLeft does not try to stop a coroutine that has
    /// already finished.
    /// </summary>
    IEnumerator CorOnLeft()
    {
        BtnOnLeft.image.color = OnColor;
        yield return new WaitForSeconds(0.3f);
        BtnOnLeft.image.color = Color.white;
        CorLeft = null;
    }
    IEnumerator CorOnRight()
    {
        BtnOnRight.image.color = OnColor;
        yield return new WaitForSeconds(0.3f);
        BtnOnRight.image.color = Color.white;
        CorRight = null;
    }







    // Use this for initialization
    void Start()
    {
        DeviceData.OnResetDown += OnResetPressDown;
        DeviceData.OnResetUp += OnResetPressUp;
        DeviceData.OnReturnDown += OnReturnPressDown;
        DeviceData.OnReturnUp += OnReturnPressUp;
        DeviceData.OnConfirmDown += OnConfirmPressDown;
        DeviceData.OnConfirmUp += OnConfirmPressUp;
        DeviceData.OnLeftInvorke += OnLeft;
        DeviceData.OnRightInvorke += OnRight;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 angle = DeviceData.EularAngle;
        transform.rotation = Quaternion.Euler(angle);
    }
}
