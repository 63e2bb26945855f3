using UnityEngine;

public class AndroidUtility
{
    /// <summary>
    /// Hands the action to the current activity's UI thread.
    /// </summary>
    public static void RunOnUIThread(AndroidJavaRunnable runnable)
    {
        AndroidActivity.Current().Call("runOnUiThread", runnable);
    }
}
