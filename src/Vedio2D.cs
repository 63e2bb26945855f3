/*
 * Player UI for a 360 video. It wires the exit, view-mode, show-UI and play buttons and the
 * progress bar's down and up events, and swaps the main camera's control component between
 * TouchTracking and GyroTracking. A coroutine kept in CorProgress refreshes the slider from the
 * player's position once a second. Pressing the slider stops it so a drag isn't overwritten, and
 * releasing seeks, resumes playback and restarts it. Start always begins in touch mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Vedio2D : MonoBehaviour
{
    #region 显示模式
    ViewKind viewKind = ViewKind.Finger;
    #endregion
    #region 显示和影藏图元状态

    [Range(3, 5)]
    public int IdleTime;
    #endregion

    #region UGUI组件
    public EventHandleControll ButtonChangeShowModel;
    // 退出按钮
    public EventHandleControll ButtonExit;
    public EventHandleControll ButtonShowUI;
    // UI播放
    public EventHandleControll ButtonPlay;
    public Slider Progressbar;
    private bool isShowUI = true;

    // 用来记录初始视角数据
    [HideInInspector]
    public Vector3 InitRot;

    public Sprite SpCloseUI;
    public Sprite SpOpenUI;
    public Sprite SpTouch;
    public Sprite SpGyro;
    public Sprite SpPlay;
    public Sprite SpPause;
    // 在两个视角间切换
    private bool IsTouch = true;
    Coroutine CorIdle, CorProgress;
    bool isPlay = true;
    #endregion

    protected void Awake()
    {
        // 小米4才能播放4096*4096的视频，一般是30
        Application.targetFrameRate = 30;
        InitRotData();
        InitUIEvents();
    }
    protected void InitRotData()
    {
        // 此处只针对HeadTracking
        InitRot = Camera.main.transform.localEulerAngles;
    }
    /// <summary>
    /// Every button field and Progressbar must be assigned, and Progressbar must carry a
    /// ProgressEvent, or Awake throws. Handlers are added each time this runs, so a second call
    /// would fire each handler twice.
    /// </summary>
    protected void InitUIEvents()
    {
        // 添加UI控件的C#回调事件        
        ButtonExit.OnClicked += OnExit;
        ButtonChangeShowModel.OnClicked += OnChangeShowModel;
        ButtonShowUI.OnClicked += ShowUI;
        ButtonPlay.OnClicked += PausePlay;
        Progressbar.GetComponent<ProgressEvent>().OnClickDown += OnProgressbarClickedDown;
        Progressbar.GetComponent<ProgressEvent>().OnClickUp += OnProgressbarClickedUp;
    }
    #region 进度条设置
    //不更新进度条
    void OnProgressbarClickedDown()
    {        
        if (null != CorProgress)
        {
            StopCoroutine(CorProgress);
            CorProgress = null;
        }        
    }
    //进度条变化,同步视频进度
    void OnProgressbarClickedUp()
    {
        //这个视频时间
        float FChangeTime = VALSATIAMoviePlayer.instance.duration * Progressbar.value;
        // The seek target is truncated: with duration 125.9 and slider value 0.5, FChangeTime is
        // 62.95 and Seek gets 62.
        int nChangeTime = (int)FChangeTime; 
        //转到这个时间
        VALSATIAMoviePlayer.instance.Seek(nChangeTime);
        Debug.Log("OnProgressbarClickedUp duration is:" + VALSATIAMoviePlayer.instance.duration + " CurrentPosition is:" + nChangeTime);
        VALSATIAMoviePlayer.instance.Resume();
        isPlay = true;
        ButtonPlay.gameObject.GetComponent<Button>().image.sprite = SpPause;
        // 恢复进度条刷新
        if (null == CorProgress)
        {
            CorProgress = StartCoroutine(IdleCoroutine());
        }
    }
    #endregion
    // Use this for initialization
    protected void Start()
    {
        // 2015-12-26 再修改，始终设置为触摸
        ClearICamera();
        OnButtonFinger();
        CorProgress = StartCoroutine(IdleCoroutine());
    }
    // 每次都要如此获取
    void ResetIdlCor() {
        if (null != CorIdle)
        {
            StopCoroutine(CorIdle);
        }
        CorIdle = null;
    }

    // 初始化设置
    void Init()
    {
        Camera.main.transform.localRotation = Quaternion.identity;
    }

    // 暂停播放
    private void PausePlay(){
        // The button shows the action the next click performs: the pause sprite while playing and
        // the play sprite while paused.
        isPlay = !isPlay;
        if (isPlay)
        {
            VALSATIAMoviePlayer.instance.Resume();
            ButtonPlay.gameObject.GetComponent<Button>().image.sprite = SpPause;
        }
        else
        {
            VALSATIAMoviePlayer.instance.Pause();
            ButtonPlay.gameObject.GetComponent<Button>().image.sprite = SpPlay;
        }
    }

    protected virtual void PlayPath(string movieName)
    {
        // Needs a GameObject named Screen that carries VFMediaController; the 4096×4096 texture
        // from ChangeMovie is attached with an unlit shader.
        Texture2D tx = VALSATIAMoviePlayer.instance.ChangeMovie(movieName, 4096, 4096);
        GameObject.Find("Screen").GetComponent<VFMediaController>().screen.Attach(tx, Shader.Find("Unlit/Texture"));
    }

    // 能用类继承的就不用每次添加组件了
    // 去掉相机的交互组件其他的都移除
    protected void ClearICamera()
    {
        // Removes only the first ICameraKind found. Destroy takes effect at the end of the frame,
        // so the old component still exists for the rest of this frame.
        ICameraKind ickind = Camera.main.GetComponent<ICameraKind>();
        if (null != ickind)
        {
            Destroy(ickind);
        }
    }

    protected virtual void OnButtonFinger()
    {
        ClearICamera();
        // AddComponent runs Awake at once, so TouchTracking's Init seeds its angles from the
        // camera's current orientation.
        Camera.main.gameObject.AddComponent<TouchTracking>();
    }
    // 能否显示界面，按时间延续
    void ShowUI()
    {
        isShowUI = !isShowUI;
        if (isShowUI)
        {
            ButtonShowUI.gameObject.GetComponent<Button>().image.sprite = SpCloseUI;
        }
        else
        {           
            ButtonShowUI.gameObject.GetComponent<Button>().image.sprite = SpOpenUI;
        }
        // ButtonShowUI isn't among the controls HideUI toggles, so the UI can always be brought
        // back.
        HideUI();
    }
    // 显示和隐藏UI
    void HideUI()
    {        
        ButtonExit.gameObject.SetActive(isShowUI);
        ButtonChangeShowModel.gameObject.SetActive(isShowUI);
        Progressbar.gameObject.SetActive(isShowUI);
        ButtonPlay.gameObject.SetActive(isShowUI);
    }
    void OnChangeShowModel()
    {
        // IsTouch starts true to match the touch mode that Start sets, so the first click switches
        // to head tracking.
        IsTouch = !IsTouch;
        if (IsTouch)
        {
            OnButtonFinger();
            ButtonChangeShowModel.gameObject.GetComponent<Button>().image.sprite = SpTouch;
        }
        else
        {
            OnButtonHeadTracking();
            ButtonChangeShowModel.gameObject.GetComponent<Button>().image.sprite = SpGyro;
        }
    }

    void OnExit()
    {
        Application.Quit();
    }
    //进度条不停刷新 
    IEnumerator IdleCoroutine()
    {
        while (true)
        {
            float curPos = VALSATIAMoviePlayer.instance.currentPosition;
            // The slider value is position over duration; for example, 30 of 120 gives 0.25.
            Progressbar.value = curPos / VALSATIAMoviePlayer.instance.duration;
            Debug.Log("Progress Value: "+Progressbar.value.ToString());
            Debug.Log("CurPos Is:" + curPos.ToString() + "duration is:" + VALSATIAMoviePlayer.instance.duration.ToString());
            
            yield return new WaitForSeconds(1);
        }
    }

    protected virtual void OnButtonHeadTracking()
    {
        viewKind = ViewKind.HeadTracking;
        ClearICamera();
        // Adding GyroTracking runs its Init, which initializes head tracking straight away.
        Camera.main.gameObject.AddComponent<GyroTracking>();
    }
}
