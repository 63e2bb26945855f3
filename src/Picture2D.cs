using UnityEngine;
using System.Collections;

public class Picture2D : Vedio2D
{
    [HideInInspector]
    public Texture CurrentTex;
    // 加载的控制位
    [HideInInspector]
    public bool IsPictureLoading=false;

    public ViewKind viewKindPic;

    private void Awake()
    {
        InitRotData();
    }
    // Use this for initialization
    private void Start()
    {
        if (viewKindPic == ViewKind.Finger)
        {
            ClearICamera();
            OnButtonFinger();
        }
        else if (viewKindPic == ViewKind.HeadTracking)
        {
            OnButtonHeadTracking();
        }

        // 如果运行完主菜单后LastPlay一定是非空
        string strFile = PlayerPrefs.GetString("LastPlay", string.Empty);
        Debug.Log("LoadPicture: " + strFile);
        if (string.Empty != strFile)
        {
            LoadPicture(strFile);
        }
    }
    
    void LoadPicture(string PicFile)
    {
        Debug.Log("last play is:" + PicFile);
        // 正在加载时不再开启新的加载
        if (IsPictureLoading)
        {
            return;
        }
        // 中途可能还要先停止这个协程
        StopCoroutine("LoadLocalPiture");
        StartCoroutine(LoadLocalPiture(PicFile));
    }
    // 不考虑复用问题
    IEnumerator LoadLocalPiture(string fileName)
    {
        IsPictureLoading = true;
        // Cleared up front so readers see null, not the previous picture, while loading runs.
        CurrentTex = null;
        fileName = "file://" + fileName;
        Debug.Log("Loading..." + fileName);
        WWW www = new WWW(fileName);
        yield return www;
        CurrentTex = www.texture;
        www.Dispose();

        IsPictureLoading = false;
        // 图片加载结束了
        if (null != OnLoadEnd)
        {
            OnLoadEnd();
        }
    }

    /// <summary>
    /// Declared new, so calls made through a Vedio2D reference still reach the movie version.
    /// </summary>
    protected new virtual void PlayPath(string picName) {
        string strFile = PlayerPrefs.GetString("LastPlay", string.Empty);
        if (string.Empty != strFile)
        {
            LoadPicture(picName);
        }
    }
    //图片加载结束事件
    public event VoidDelegate OnLoadEnd;
}
