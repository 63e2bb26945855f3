/*
 * Polls an input device once per frame from a coroutine and turns each buffer into an orientation
 * and button events. Subclasses supply InitDevice, ShootdownDevice and GetDevieceData. OnEnable
 * creates the parser, opens the device and starts the loop, and OnDisable shuts the device and
 * stops the loop. Each accepted buffer goes through the DataParse instance to get an Euler angle
 * and five button states. Per-button helpers compare each state with the previous frame's to raise
 * press and release events, and the IsLast and press-down flags carry that state across frames and
 * back the public query methods.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 获取设备数据
/// </summary>
public abstract class IGetDevieData : MonoBehaviour
{
    public delegate void VoidDelegate();
    public event VoidDelegate OnResetDown;
    public event VoidDelegate OnResetUp;
    public event VoidDelegate OnConfirmDown;
    public event VoidDelegate OnConfirmUp;
    public event VoidDelegate OnReturnDown;
    public event VoidDelegate OnReturnUp;
    public event VoidDelegate OnLeftInvorke;
    public event VoidDelegate OnRightInvorke;

    protected abstract bool InitDevice();
    protected abstract bool ShootdownDevice();
    /// <summary>
    /// 获取设备数据
    /// </summary>
    /// <returns></returns>
    protected abstract byte[] GetDevieceData();

    /// <summary>
    /// Buffers are parsed only when their length is a nonzero multiple of this. With 16, a 32-byte
    /// buffer is parsed, while a 20-byte or empty one is skipped for that frame.
    /// </summary>
    private const int packLenth = 16;

    /// <summary>
    /// 欧拉角度
    /// </summary>
    public Vector3 EularAngle { get { return _eular; } }
    private Vector3 _eular;

    /// <summary>
    /// 数据信息
    /// </summary>
    protected DataParse dataParseMachine;

    //判断是否按下
    protected bool IsLastReset = false;
    /// <summary>
    /// The IsLast fields hold each button's state from the previous parsed frame. They start false,
    /// so a button already held when parsing begins counts as a press on the first parsed frame.
    /// </summary>
    protected bool IsLastConfirm = false;
    protected bool IsLastReturn = false;
    protected bool IsLastLeft = false;
    protected bool IsLastRight = false;

    protected bool IsResetPressDown = false;
    protected bool IsConfirmPressDown = false;
    protected bool IsReturnPressDown = false;

    private Coroutine dataCoroutine;

    /// <summary>
    /// A new ImpDataParse is created on every enable, before the coroutine starts, because GetData
    /// exits as soon as it sees a null parser.
    /// </summary>
    private void OnEnable()
    {
        dataParseMachine = new ImpDataParse();
        InitDevice();
        dataCoroutine = StartCoroutine(GetData());
    }

    private void OnDisable()
    {
        ShootdownDevice();
        if(dataCoroutine!=null)
        {
            StopCoroutine(dataCoroutine);
            dataCoroutine = null;
        }
    }

    private IEnumerator GetData()
    {
        while (true)
        {
            if (dataParseMachine == null)
                yield break;

            byte[] data = GetDevieceData();
            // A rejected buffer still yields a frame before retrying, so the loop never spins
            // within one frame. Edge state is left untouched, so a skipped frame neither presses
            // nor releases anything.
            if (data.Length == 0 || data.Length % packLenth != 0)
            {
                yield return null;
                continue;
            }
            //获取头部数据
            int indexHead = dataParseMachine.FindHead(data);
            //获取欧拉角度
            _eular = dataParseMachine.GetEularAngle(data, indexHead, 10);
            //获取按键数据
            //--Reset
            bool iReset = dataParseMachine.IsState(data, DataParse.MaskReset, 2);
            // All five states come from the same buffer and offset, each with its own mask, and
            // are handed to their edge helpers in a fixed order: Reset, Confirm, Return, Left,
            // Right.
            Reset(iReset);
            //--Confirm
            bool iConfirm = dataParseMachine.IsState(data, DataParse.MaskConfirm, 2);
            Confirm(iConfirm);
            //--return
            bool iReturn = dataParseMachine.IsState(data, DataParse.MaskBack, 2);
            Return(iReturn);
            //--left
            bool iLeft = dataParseMachine.IsState(data, DataParse.MaskLeft, 2);
            Left(iLeft);
            //--right
            bool iRight = dataParseMachine.IsState(data, DataParse.MaskRight, 2);
            Right(iRight);

            yield return null;
        }
    }

    /// <summary>
    /// Raises OnResetDown on a false-to-true change and OnResetUp on a true-to-false change, then
    /// stores the current state. For example, states false, true, true, false over four frames give
    /// one Down on the second frame and one Up on the fourth. Confirm and Return follow the same
    /// pattern.
    /// </summary>
    private void Reset(bool currentState)
    {
        if (IsLastReset == false && currentState == true)
        {
            Debug.Log("OnResetDown");
            if (OnResetDown != null)
            {
                IsResetPressDown = true;
                OnResetDown();
            }
        }
        if (IsLastReset == true && currentState == false)
        {
            Debug.Log("OnResetUp");
            if (OnResetUp != null)
            {
                IsResetPressDown = false;
                OnResetUp();
            }
        }
        IsLastReset = currentState;
    }
    private void Confirm(bool currentState)
    {
        if (IsLastConfirm == false && currentState == true)
        {
            Debug.Log("OnConfirmDown");
            if (OnConfirmDown != null)
            {
                IsConfirmPressDown = true;
                OnConfirmDown();
            }
        }
        if (IsLastConfirm == true && currentState == false)
        {
            Debug.Log("OnConfirmUp");
            if (OnConfirmUp != null)
            {
                IsConfirmPressDown = false;
                OnConfirmUp();
            }
        }
        IsLastConfirm = currentState;
    }
    private void Return(bool currentState)
    {
        if (IsLastReturn == false && currentState == true)
        {
            Debug.Log("OnReturnDown");
            if (OnReturnDown != null)
            {
                IsReturnPressDown = true;
                OnReturnDown();
            }
        }
        if (IsLastReturn == true && currentState == false)
        {
            Debug.Log("OnReturnUp");
            if (OnReturnUp != null)
            {
                IsReturnPressDown = false;
                OnReturnUp();
            }
        }
        IsLastReturn = currentState;
    }
    /// <summary>
    /// Left and Right report only the rising edge, so holding the button fires a single event and
    /// releasing it fires none.
    /// </summary>
    private void Left(bool currentState)
    {
        if (IsLastLeft == false && currentState == true)
        {
            Debug.Log("OnLeft");
            if (OnLeftInvorke!= null)
            {
                OnLeftInvorke();
            }
        }
        IsLastLeft = currentState;
    }
    private void Right(bool currentState)
    {
        if (IsLastRight == false && currentState == true)
        {
            Debug.Log("OnRight");
            if (OnRightInvorke != null)
            {
                OnRightInvorke();
            }
        }
        IsLastRight = currentState;
    }

    public bool IResetPressdown() { return IsResetPressDown; } 
    public bool IReturnPressdown() { return IsReturnPressDown; } 
    public bool IConfirmPressdown() { return IsConfirmPressDown; } 
}
