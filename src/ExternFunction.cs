/*
 * Calls into the current Android activity through Unity's Java bridge. The static constructor
 * looks up the activity once. One method decodes thumbnail bytes into a texture, and another
 * forwards a mute flag.
 */
using UnityEngine;
/*
 * Description: 调用Java中的一些工具方法
 */
public static class ExternFunction {
    static AndroidJavaClass jc;
    static AndroidJavaObject jo;
    static ExternFunction()
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    #region Thumbnail
    public static Texture2D GetMediaThumbnailUtils(string path)
    {
        byte[] by = jo.CallStatic<byte[]>("GetThumbnail", path);
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(by);
        return tex;
    }

    public static void SetMute(bool isMute)
    {
        jo.Call("Mute", isMute);
    }
    #endregion
}
