/*
 * Declares native plugin entry points for sensors, vsync timing, timewarp, media playback and
 * distortion mesh data, plus small managed helpers. Work meant for the render thread goes through
 * a queue. RunOnRenderThread appends a delegate and calls the native RunOnGLThread, and
 * RunCallback pops and runs the oldest entry. VFInitFrameworkEnv hands native code both
 * TalkToGLThread and RunCallback through VFSetFrameworkEnv. TimewarpInfo and VFMeshDesc are
 * marshalled structs exchanged with native calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

public class VFPluginManager  {
  #region PInvoke
  /// <summary>
  /// Every import binds to this native library; if it cannot be loaded, the first call throws
  /// DllNotFoundException.
  /// </summary>
  const string libName = "VFDawnSDKPlugin";
  [DllImport(libName)]
  public static extern void VFSensorCreate();

  [DllImport(libName)]
  public static extern void VFSensorStart();

  [DllImport(libName)]
  public static extern void VFSensorSuspend();

  [DllImport(libName)]
  public static extern void VFSensorStop();

  [DllImport(libName)]
  public static extern void StartSensorCalibration();

  [DllImport(libName)]
  public static extern void StopSensorCalibration();

  [DllImport(libName)]
  public static extern void VFSensorReset();

  [DllImport(libName)]
  public static extern void Q0(ref float x, ref float y, ref float z, ref float w);

  [DllImport(libName)]
  public static extern void NativeVsync(long frameTimeNanos);

  [DllImport(libName)]
  public static extern double Second();

  [DllImport(libName)]
  public static extern double WaitUntilTimePoint(double second);

  [DllImport(libName)]
  public static extern double GetNextVsyncTimePoint();

  [DllImport(libName)]
  public static extern double GetFractionalVsync();

  [DllImport(libName)]
  public static extern void InitTimewarp(string model,bool isAsyncTimewarp);

  [DllImport(libName)]
  public static extern void PerpareTimewarp(ref TimewarpInfo info);

  [DllImport(libName)]
  public static extern void EndRendering();

  [DllImport(libName)]
  protected static extern void RunOnGLThread();

  [DllImport(libName)]
  protected static extern void VFSetFrameworkEnv(TalkAgent talkagent, RunCalllbackFn callbackInvoke);

  [DllImport(libName)]
  public static extern double GetCPUFreq();


  #region MediaPlayerDeclare

  [DllImport(libName)]
  public static extern IntPtr VFGrapihcSurface(int texid);

  [DllImport(libName)]
  public static extern IntPtr VFGrapihcSurfaceSize(int texid, int width, int height);

  [DllImport(libName)]
  public static extern void VFGraphicSurfaceUpdate(IntPtr handle);

  [DllImport(libName)]
  public static extern void VFGraphicSurfaceRelease(IntPtr handle);

  [DllImport(libName)]
  public static extern IntPtr VFCreateMediaPlayer(IntPtr mediaplayerObj);

  [DllImport(libName)]
  public static extern void VFMediaPlayerPlay(IntPtr player, IntPtr mediasurface, string url);

  [DllImport(libName)]
  public static extern bool VFMediaPlayerGetIsPlay(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerPause(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerResume(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerRelease(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerSeek(IntPtr player, int pos);

  [DllImport(libName)]
  public static extern Int64 VFMediaPlayerGetPosition(IntPtr player);

  [DllImport(libName)]
  public static extern Int64 VFMediaPlayerGetDuration(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerStop(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerGetReset(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerOnComplete(IntPtr player);

  [DllImport(libName)]
  public static extern void VFMediaPlayerOnPrepared(IntPtr player);

  [DllImport(libName)]
  public static extern int VFMediaPlayerStatus(IntPtr player);

  [DllImport(libName)]
  public static extern int VFMediaPlayerOnError(IntPtr player, int what, int extra);

  #endregion


  [DllImport(libName)]
    public static extern void GetDistortionBufferDesc(ref VFMeshDesc desc);





    #endregion
    #region Methods
    public static Vector3 V0() {
    Quaternion q = Quaternion.identity;
    // Quaternion is a struct, so the native call writes straight into the local's four fields; the
    // result is Euler angles in degrees.
    Q0(ref q.x, ref q.y, ref q.z, ref q.w);
    return q.eulerAngles;
  }

  public static string GetDeviceModel() {
    AndroidJavaClass jClass = new AndroidJavaClass("android.os.Build");
    return jClass.GetStatic<string>("MODEL");
  }

  #endregion

  #region Multi-thread interface

  /// <summary>
  /// Kept in static fields so the delegates handed to native code stay referenced and are not
  /// garbage-collected while native code may still call them.
  /// </summary>
  private static TalkAgent talkAgent;
  private static RunCalllbackFn callbackFn;
  protected   static List<RunOnThreadFn> callbacklst = new List<RunOnThreadFn>();
  public static void VFInitFrameworkEnv() {
    talkAgent = TalkToGLThread;
    callbackFn = RunCallback;

    VFSetFrameworkEnv(talkAgent, callbackFn);
  }

  public static void ReleaseFrameworkEnv() {
    // Drops any callbacks still queued; they will never run.
    lock (callbacklst) {
      callbacklst.Clear();
    }
  }

  public static void RunOnRenderThread(RunOnThreadFn fn) {
    lock (callbacklst) {
      // The lock is shared with RunCallback, so adds and removals never interleave.
      callbacklst.Add(fn);
    }

    RunOnGLThread();
  }

  protected static void TalkToGLThread(int eventid) {
    // Raises a Unity plugin event with the given id, which Unity delivers to native plugin code on
    // its render thread.
    GL.IssuePluginEvent(eventid);
  }

  protected static void RunCallback() {
    RunOnThreadFn fn = null;
    lock(callbacklst) {
      // An empty queue is logged as an error and nothing runs.
      if(callbacklst.Count <= 0) {
        Debug.LogError("Callback Not Setted!!");
        return;
      }
      fn = callbacklst[0];
      callbacklst.RemoveAt(0);
    }
    if(null == fn) {
      Debug.LogError("Callback Is Null!!");
    } else {
      // The delegate runs after the lock is released, so other threads can keep queueing while it
      // executes.
      fn();
    }
  }
  #endregion
  /// <summary>
  /// Holds six quaternions as inline four-float arrays, laid out x, y, z, w, for the native
  /// PerpareTimewarp call.
  /// </summary>
  public struct TimewarpInfo {
    [MarshalAs(UnmanagedType.ByValArray,SizeConst=4)]
    public float[] q00;

    [MarshalAs(UnmanagedType.ByValArray,SizeConst=4)]
    public float[] q01;

    [MarshalAs(UnmanagedType.ByValArray,SizeConst=4)]
    public float[] q02;

    [MarshalAs(UnmanagedType.ByValArray,SizeConst=4)]
    public float[] q10;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
    public float[] q11;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
    public float[] q12;
    

    public Quaternion GetQ(int index) {
      float[] q;
      // Only indices 0, 1, 2, 10, 11 and 12 are valid, mapping to q00 through q12; any other index
      // logs a message and returns identity.
      switch(index) {
        case 0:
          q = q00;
          break;
        case 1:
          q = q01;
          break;
        case 2:
          q = q02;
          break;
        case 10:
          q = q10;
          break;
        case 11:
          q = q11;
          break;
        case 12:
          q = q12;
          break;
        default:
          Debug.Log("GetQ: Invaild Index!");
          return Quaternion.identity;
      }

      Quaternion _q = Quaternion.identity;
      _q.x = q[0];
      _q.y = q[1];
      _q.z = q[2];
      _q.w = q[3];
      return _q;
    }


  }

  /// <summary>
  /// Sequential layout so the fields line up with the native struct that GetDistortionBufferDesc
  /// fills.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VFMeshDesc {
          public System.IntPtr vertbuffer;
          public IntPtr indexbuffer;
          public int vertcount;
          public int indexcount;
          public int attribCount;

    public float[] GetVertBuffer() {          
                // The vertex array holds vertcount × attribCount floats; 4 vertices with 10
                // attributes copy 40 floats from native memory into a new managed array.
                float[] managedArray = new float[vertcount*attribCount];
                System.Runtime.InteropServices.Marshal.Copy(vertbuffer, managedArray, 0, vertcount*attribCount);
                return managedArray;
            }

    public int[] GetIndexBuffer() {
      // Copies indexcount ints from the native index pointer into a new managed array.
      int[] managedArray = new int[indexcount];
      System.Runtime.InteropServices.Marshal.Copy(indexbuffer, managedArray, 0, indexcount);
      return managedArray;
    }
  }

  #region Delegate
  public delegate void TalkAgent(int cmd);
  public delegate void RunCalllbackFn();
  public delegate void RunOnThreadFn();
  #endregion
}
