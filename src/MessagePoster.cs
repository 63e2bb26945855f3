/*
 * Receives text commands of the form "type$argument" and acts on them. Type 1 loads a scene by
 * name, type 2 stores a media path and forwards it to this object's PlayPath receivers, and type 3
 * stores an integer setting. The object survives scene loads, so it keeps receiving after
 * ChangeScene switches levels, and Start feeds it the inspector string strScene once. On Android
 * the Escape key quits.
 */
using UnityEngine;

public class MessagePoster : MonoBehaviour
{
    /// <summary>
    /// 场景参数
    /// </summary>
    public string strScene;
    /// <summary>
    /// 文件参数
    /// </summary>
    string strTs = "1$360/2$www.hao123.com";
    // Use this for initialization
    protected void Start()
    {
        Debug.Log("Scene Message Poster");
        OnReceiveMessage(strScene);
    }
    protected void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// 消息接受
    /// </summary>
    /// <param name="msg"></param>
    public virtual void OnReceiveMessage(string msg)
    {
        if (msg == null)
        {
            Debug.LogError("message null exception: msg is null");
            return;
        }
        Debug.Log("Receive Message:" + msg);
        // Only the first two fields are read; for example, "2$/sdcard/a.mp4" gives type 2 and the
        // argument "/sdcard/a.mp4".
        string[] param = msg.Split(new char[] { '$' });
        int type = -1;
        // A non-numeric first field leaves type at 0 after TryParse, which falls to default and
        // does nothing.
        int.TryParse(param[0], out type);

        switch (type)
        {
            case 1:
                ChangeScene(param[1]);
                break;
            case 2:
                ChangeMediaSource(param[1]);
                break;
            case 3:
                SetBlueToothPara(param[1]);
                break;
            default:
                break;
        }
    }
    void SetBlueToothPara(string para)
    {
        int i = 0;
        // A non-numeric argument stores 0.
        int.TryParse(para, out i);
        PlayerPrefs.SetInt("BlueToothPara", i);
    }
    protected virtual void ChangeScene(string scene)
    {

        Debug.Log("OnChangeScene:scene");
        // Each known name maps to a build index: "360" to 1, "touch" to 2 and "shuangmu" to 3; any
        // other name loads nothing.
        if ("touch" == scene)
        {
            Application.LoadLevelAsync(2);
        }
        if ("360" == scene)
        {
            Application.LoadLevelAsync(1);
        }
        if ("shuangmu" == scene)
        {
            Application.LoadLevelAsync(3);
        }
    }
    protected void ChangeMediaSource(string url)
    {
        Debug.Log("OnChangePlayModel:url");
        // The path is saved under "LastPlay", the key VALSATIAMediaControllor.Start reads, so it
        // is played when the player scene starts.
        PlayerPrefs.SetString("LastPlay", url);
        SendMessage("PlayPath", url, SendMessageOptions.DontRequireReceiver);
    }
    // Update is called once per frame
    protected void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
