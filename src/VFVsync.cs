/*
 * Runs a background thread with its own Android Looper and registers a Choreographer frame
 * callback there, forwarding each frame's timestamp to native code. StartVSync creates the thread
 * once. StopVSync quits the looper, waits for the thread, then clears it so StartVSync can start
 * again.
 */
using UnityEngine;
using System.Threading;

public class VFVsync {
    static Thread t;
    static AndroidJavaClass choreographerclz;
    static AndroidJavaObject choreographerObject;


    static AndroidJavaClass ALooperClz;
    static AndroidJavaObject threadLooper;

    static ThreadStart aj;
    static public void StartVSync() {
        if (null == choreographerclz) {
            choreographerclz = new AndroidJavaClass("android.view.Choreographer");
            ALooperClz = new AndroidJavaClass("android.os.Looper");
        }

        #region LoopingThread
        if(null == t) {
            t = new Thread(() => {
                Debug.Log("VSync Start");
                // The thread must be attached to the JVM before any Java call, and Looper.prepare
                // must precede getInstance because each Choreographer belongs to a looper thread.
                AndroidJNI.AttachCurrentThread();
                ALooperClz.CallStatic("prepare");
                threadLooper = ALooperClz.CallStatic<AndroidJavaObject>("myLooper");
                choreographerObject = choreographerclz.CallStatic<AndroidJavaObject>("getInstance");
                // Removing first keeps the listener from being posted twice.
                choreographerObject.Call("removeFrameCallback", vsynccallbacklistener);

                choreographerObject.Call("postFrameCallback", vsynccallbacklistener);

                // Blocks here handling frame callbacks until the looper is quit, then detaches
                // from the JVM.
                ALooperClz.CallStatic("loop");

                AndroidJNI.DetachCurrentThread();
                Debug.Log("VSync Stoped");
            });
            t.Start();
        }
            
        #endregion
    }

    static public void StopVSync() {
        // Waits for the looper thread of this StartVSync to prepare its looper before quitting it.
        while (null == threadLooper && t.IsAlive) {
            Thread.Sleep(10);
        }
        threadLooper.Call("quit");
        // Polls until the thread has left loop and detached, then clears the fields so StartVSync
        // builds a fresh thread.
        while (t.IsAlive) {
            Thread.Sleep(100);
        }
        t = null;
        threadLooper = null;
    }
    private static VFVsyncCallbackListener vsynccallbacklistener = new VFVsyncCallbackListener();
    private class VFVsyncCallbackListener : AndroidJavaProxy {
        public VFVsyncCallbackListener() : base("android.view.Choreographer$FrameCallback") {
        }

        private static object Unbox(AndroidJavaObject obj) {
            if (obj == null) {
                return null;
            }

            AndroidJavaObject clazz = obj.Call<AndroidJavaObject>("getClass");
            string className = clazz.Call<string>("getName");

            if ("java.lang.Long" == className) {
              return obj.Call<long>("longValue");
            }

            throw new System.Exception("Wrong Callback arg type");
        }

        /// <summary>
        /// Boxed Java arguments become managed values so the base class can match doFrame's long
        /// parameter; any non-Long argument throws.
        /// </summary>
        public override AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) {
            object[] parameters = new object[javaArgs.Length];
            for (int i = 0; i < javaArgs.Length; i++) {
                parameters[i] = Unbox(javaArgs[i]);
            }

            return base.Invoke(methodName, parameters);
        }

        public void doFrame(long frameTimeNanos) {
            // A frame callback fires once, so each call posts the listener again to get the next
            // frame.
            VFPluginManager.NativeVsync(frameTimeNanos);
            choreographerObject.Call("postFrameCallback",vsynccallbacklistener);
        }
    }
}
