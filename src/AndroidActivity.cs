/*
 * Wraps Unity's Android Java bridge. Current reads the running activity from UnityPlayer's static
 * currentActivity field, and GetActivity reads a named static object field from the class given as
 * package_name.
 */
using System;
using UnityEngine;

// 这个脚本应该是通用的，可以启动unity的apk，也可以启动其他的apk
public class AndroidActivity
{
    // 写个函数返回在Android中的上下文

    public static AndroidJavaObject Current()
    {
        // On other platforms the Java bridge is unavailable, so callers get null and must check
        // for it.
        if (Application.platform == RuntimePlatform.Android)
        {
            // unity 5才有
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return up.GetStatic<AndroidJavaObject>("currentActivity");                
        }
        return null;
    }
    /// <summary>
    /// 得到一个给定名称的Activity ，这个名称必须和mainfest中定义的一致
    /// </summary>
    /// <param name="package_name"></param>
    /// <param name="activity_name"></param>
    /// <returns></returns>
    public static AndroidJavaObject GetActivity(String package_name, String activity_name)
    {
        AndroidJavaClass activity_class = new AndroidJavaClass(package_name);
        return activity_class.GetStatic<AndroidJavaObject>(activity_name);
    }
}
