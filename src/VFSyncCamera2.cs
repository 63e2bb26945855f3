/*
 * Stereo rendering with timewarp. Two eye cameras each render into their own 1024×1024 texture,
 * and a display camera on this object shows both through a distortion mesh. Each frame, Update
 * turns the object from plugin angles, OnPreCull renders both eyes and stores the display
 * rotation, and an end-of-frame coroutine draws the mesh once per eye with its timewarp matrices.
 * On Android, the sensor and vsync start in Start and are stopped and restarted around app pauses.
 */
using UnityEngine;
using System.Collections;

public class VFSyncCamera2 : MonoBehaviour {
	/// <summary>
	/// Indices follow VFEye, with 0 for left and 1 for right; 2 is the display camera, which Awake
	/// adds if it is empty. Slots 0 and 1 must be assigned, because SetUpEye uses them directly.
	/// </summary>
	public Camera[] eyes = new Camera[3];
	
	protected string model_string = string.Empty;
	
	protected RenderTexture[] eyeTextures=new RenderTexture[2];
	protected Material[] eyeMats = new Material[2];

	public bool AsyncTimewarp = false;

	[HideInInspector]
	public Mesh distortMesh;

    public Shader[] UsedShaders;

    protected Vector3 displayRotation;

    private float deltaTime;
    private float count;

    protected void SetUpEye(VFConfig.VFEye e) {
        
        eyeTextures[(int)e] = new RenderTexture(1024, 1024, 24);
        eyeTextures[(int)e].Create();

        eyes[(int)e].backgroundColor = Color.black;
        eyeMats[(int)e] = VFDistortion.VFMaterial();
        eyeMats[(int)e].mainTexture = eyeTextures[(int)e];
	}

	void  Awake() {

        if (Application.platform == RuntimePlatform.Android)
        {
            model_string = VFPluginManager.GetDeviceModel();
            VFPluginManager.VFInitFrameworkEnv();
            VFPluginManager.VFSensorCreate();
            VFPluginManager.RunOnRenderThread(() => {
                VFPluginManager.InitTimewarp(model_string, AsyncTimewarp);
            });
        }
        // Both eye materials must exist before Start launches the coroutine that uses eyeMats.
        SetUpEye(VFConfig.VFEye.left);
        SetUpEye(VFConfig.VFEye.right);


        if (!eyes[2])
        {
            eyes[2] = gameObject.AddComponent<Camera>();
        }
        // A culling mask of 0 draws no scene objects, so this camera only clears to black beneath
        // the meshes drawn at end of frame.
        eyes[2].cullingMask = 0;
        eyes[2].clearFlags = CameraClearFlags.SolidColor;
        eyes[2].backgroundColor = Color.black;
        eyes[2].fieldOfView = 90f;
        // 创建网格
        if (distortMesh == null)
        {
            distortMesh = VFDistortion.CreateVFDistortMesh();
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void  Start() {
        if (Application.platform == RuntimePlatform.Android)
        {
            // 走传感器通路
            VFPluginManager.VFSensorStart();
            // 纠正卡顿
            VFVsync.StartVSync();
        }
        // 使用协程更新
        
		StartCoroutine(OnEndOfFrame());
	}

    void OnApplicationPause(bool bPaused)
    {
        if (bPaused)
        {
             if (Application.platform == RuntimePlatform.Android)
             {
                 VFPluginManager.VFSensorStop();
                 VFVsync.StopVSync();
             }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // On resume the sensor is created again before it starts, in the same order as
                // Awake and Start.
                VFPluginManager.VFSensorCreate();
                VFPluginManager.VFSensorStart();
                VFVsync.StartVSync();
            }
        }
    }

    // 3. 设置相机朝向
    void  Update() {
        if (Application.platform == RuntimePlatform.Android)
        {
            transform.rotation = Quaternion.Euler(VFPluginManager.V0());

        }
	}
    // 2. 渲染左右眼
    private void DoRender(VFConfig.VFEye e)
    {
        eyes[(int)e].targetTexture = eyeTextures[(int)e];
        eyes[(int)e].Render();
    }

    /// <summary>
    /// Unity calls this before this object's camera culls, so both eye textures hold the current
    /// frame before the end-of-frame draw. displayRotation keeps the pose the meshes are drawn at.
    /// </summary>
    void  OnPreCull() {
        DoRender(VFConfig.VFEye.left);
        DoRender(VFConfig.VFEye.right);
        // 记录最终绘制角度，画到中间相机中
        displayRotation = eyes[2].transform.eulerAngles;

    }
    // 记录日志
    void LOGFPS() {
        // Frames are counted until more than 10 seconds add up: 305 frames over 10.05 s logs about
        // 30.3 fps, and then both totals reset. The frame that logs isn't counted.
        if (deltaTime > 10)
        {
            float fps = count / deltaTime;
            count = 0;
            deltaTime = 0;
            Debug.Log("fps:" + fps + ", CPU Clock:" + VFPluginManager.GetCPUFreq() / 1000000.0 + " GHz, Vsync Count:" + Mathf.Floor((float)VFPluginManager.GetFractionalVsync()) + " , Unity FrameCount:" + Time.frameCount);
        }
        else
        {
            count++;
            deltaTime += Time.deltaTime;
        }
    }

    // 4. 线程控制
    // 协程，渲染图像
    IEnumerator OnEndOfFrame() {
		while( true ) {
			yield return new WaitForEndOfFrame();

            // 5. 日志
            LOGFPS();

            // 畸变和渲染部分的代码：            
            // 1. 获取传感器的位置向量，使用VFPluginManager.PerpareTimeWarp();也可以直接使用相机的Q

            VFPluginManager.TimewarpInfo info = new VFPluginManager.TimewarpInfo();
			
			// Indices 0–2 of info are used for the left eye and 10–12 for the right.
			VFPluginManager.PerpareTimewarp(ref info);
			
			// 当前传感器修正值

            Quaternion s0 = info.GetQ(0);

            Quaternion s1 = info.GetQ(1);

            Quaternion current = info.GetQ(2);
			
			// 畸变修正的Texture值

            Matrix4x4 warp0 = VFDistortion.TanAngleMatrixFromFov(90) * VFDistortion.CalculateTimeWarpMatrix4X4(current, s0);
            Matrix4x4 warp1 = VFDistortion.TanAngleMatrixFromFov(90) * VFDistortion.CalculateTimeWarpMatrix4X4(current, s1);
			
			// DrawMeshNow
			
			eyeMats[0].SetPass(0);
			Shader.SetGlobalMatrix("texM",warp0);
			Shader.SetGlobalMatrix("texM2",warp1);
			// Viewport x 0.25 centres the left-eye mesh in the left half of the display camera's
			// view, 1.06 world units in front of it; the right eye uses 0.75.
			Vector3 pos = eyes[2].ViewportToWorldPoint(new Vector3(0.25f, 0.5f, 1.06f));
			Graphics.DrawMeshNow(distortMesh,pos, Quaternion.Euler(displayRotation));

			s0 = info.GetQ(10);
			
			s1 = info.GetQ(11);
			
			current = info.GetQ(12);
			
			warp0 = VFDistortion.TanAngleMatrixFromFov(90)* VFDistortion.CalculateTimeWarpMatrix4X4(current,s0);
			warp1 = VFDistortion.TanAngleMatrixFromFov(90)* VFDistortion.CalculateTimeWarpMatrix4X4(current,s1);
			
			eyeMats[1].SetPass(0);
			Shader.SetGlobalMatrix("texM",warp0);
			Shader.SetGlobalMatrix("texM2",warp1);
			pos = eyes[2].ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 1.06f));
			Graphics.DrawMeshNow(distortMesh,pos, Quaternion.Euler(displayRotation));
			
			// 清空GL中存放的环境，否则会复用

            GL.LoadIdentity();

            // 渲染线程操作
            if (Application.platform == RuntimePlatform.Android)
            {
                VFPluginManager.RunOnRenderThread(VFPluginManager.EndRendering);
            }
        }
	} 
}
