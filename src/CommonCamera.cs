/*
 * Keeps the screen awake and, on Android only, initializes the plugin's timewarp for the device
 * model on the render thread. After that it asks the plugin to end rendering on the render thread
 * at the end of every frame.
 */
using UnityEngine;
using System.Collections;

public class CommonCamera : MonoBehaviour {
	protected string model_string=string.Empty;
	void  Awake() {

        model_string = VFPluginManager.GetDeviceModel();
        
        if (Application.platform == RuntimePlatform.Android) {
            VFPluginManager.VFInitFrameworkEnv();
            VFPluginManager.RunOnRenderThread(() => {
                VFPluginManager.InitTimewarp(model_string, false);
            });
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
	}
	
	IEnumerator Start() {
		// Waits one frame before starting the end-of-frame loop.
		yield return 1;
		StartCoroutine(OnEndOfFrame());
	}
	
	IEnumerator OnEndOfFrame() {
        

        while (true) {
            yield return new WaitForEndOfFrame();
            if (Application.platform == RuntimePlatform.Android)
            {
                VFPluginManager.RunOnRenderThread(VFPluginManager.EndRendering);
            }
        }
	}
}
