using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts other Android apps and opens URLs through the current Unity activity.
/// </summary>
public class RunApp : MonoBehaviour {

    public static void RunApplication(string packagename,params KeyValuePair<string,string>[] pars)
    {
        AndroidJavaObject currentActivity = AndroidActivity.Current();
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packagename);
        // getLaunchIntentForPackage returns null when the package has no launchable activity, for
        // example when it isn't installed, so nothing starts.
        if (null == intent) return;

        foreach(var o in pars){
            // Each pair becomes a string extra; a repeated key keeps its last value, because
            // putExtra overwrites.
            intent.Call<AndroidJavaObject>("putExtra",o.Key,o.Value);
        }
        currentActivity.Call("startActivity", intent);
    }
    // 打开浏览器
    public static void DownLoad(string url)
    {
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject currentActivity = AndroidActivity.Current();
        // A VIEW intent for the parsed URI lets the system choose the handling app, such as a
        // browser for http links.
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
        intent.Call<AndroidJavaObject>("setData", uri.CallStatic<AndroidJavaObject>("parse", url));
        currentActivity.Call("startActivity", intent);

    }
}
