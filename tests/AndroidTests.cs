/*
 * Checks the stereo camera rig, the render-thread callback queue, app launching by package name or
 * URL, and the movie thumbnail and mute path, by building objects in a SceneTest scene and
 * asserting on what the engine classes record, such as Camera.renderCount, Graphics.drawn and
 * Activity.startedActivities. RenderQueue derives from VFPluginManager only to reach its
 * callbacklst and RunCallback from the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class StereoRenderingTests : SceneTest
{
    class RenderQueue : VFPluginManager
    {
        public static void Add(RunOnThreadFn fn) { lock (callbacklst) callbacklst.Add(fn); }
        public static void RunOne() => RunCallback();
    }

    [Fact]
    public void RigRendersBothEyesDrawsTheDistortionMeshTwiceAndFollowsTheSensor()
    {
        // The rig starts inactive so eye slots 0 and 1 are filled before SetActive(true) sends
        // Awake and OnEnable to VFSyncCamera2.
        var rig = Inactive("Main Camera");
        rig.tag = "MainCamera";
        var sync = rig.AddComponent<VFSyncCamera2>();
        sync.eyes[0] = new GameObject("LeftEye").AddComponent<Camera>();
        sync.eyes[1] = new GameObject("RightEye").AddComponent<Camera>();
        rig.SetActive(true);
        Camera display = sync.eyes[2];
        Assert.Same(rig.GetComponent<Camera>(), display);
        Assert.Equal(0, display.cullingMask);
        Assert.Equal(81, sync.distortMesh.vertices.Length);

        // (0, sin 15°, 0, cos 15°) is a unit quaternion for a turn of 30° about y, since a
        // quaternion holds half the angle; that is the yaw of 30 checked below.
        VFStubSetPose(0, Mathf.Sin(15 * Mathf.Deg2Rad), 0, Mathf.Cos(15 * Mathf.Deg2Rad));
        Frames(2);
        // Resetting the pose before reading shows the 30° yaw was applied during the two frames.
        VFStubSetPose(0, 0, 0, 1);
        Near(30, rig.transform.eulerAngles.y);
        Assert.Equal((2, 2), (sync.eyes[0].renderCount, sync.eyes[1].renderCount));
        Assert.Equal(1024, sync.eyes[0].targetTexture.width);
        // Graphics.drawn holds the frame's draws, so two entries mean one distortion-mesh draw per
        // eye, each textured with that eye's target.
        Assert.Equal(2, Graphics.drawn.Count);
        Assert.Same(sync.eyes[0].targetTexture, Graphics.drawn[0].material.mainTexture);
        Assert.Same(sync.eyes[1].targetTexture, Graphics.drawn[1].material.mainTexture);
        // Undoing the rig's rotation puts both draw positions in the rig's own axes, so left and
        // right are judged along its x despite the yaw.
        Vector3 leftSide = Quaternion.Inverse(rig.transform.rotation) * Graphics.drawn[0].position;
        Vector3 rightSide = Quaternion.Inverse(rig.transform.rotation) * Graphics.drawn[1].position;
        Assert.True(leftSide.x < 0 && rightSide.x > 0);
        Near(leftSide.z, rightSide.z);
        // Same pose everywhere: no warp, so texM is the plain tangent-to-texture matrix.
        Near(0.5f, Shader.GetGlobalMatrix("texM")[0, 0]);

        Thread.Sleep(100);
        Assert.True(VFPluginManager.GetFractionalVsync() > 1);
        Assert.Equal(1, VFStubSensorOn());
        Assert.Contains("VSync Stoped", Logged(() => Engine.Pause(true)));
        Assert.Equal(0, VFStubSensorOn());
        Assert.Contains("VSync Start", Logged(() => { Engine.Pause(false); Thread.Sleep(50); }));
        Assert.Equal(1, VFStubSensorOn());
        // Leaves the engine paused, which the checks above show also turns the sensor off.
        Engine.Pause(true);
    }

    [Fact]
    public void RenderThreadQueueRunsFirstInFirstOutAndLogsWhenEmpty()
    {
        var order = new List<int>();
        RenderQueue.Add(() => order.Add(1));
        RenderQueue.Add(() => order.Add(2));
        RenderQueue.RunOne();
        RenderQueue.RunOne();
        Assert.Equal(new[] { 1, 2 }, order);
        // A third RunOne on the emptied queue must log the message instead of running anything.
        Assert.Contains("Callback Not Setted!!", Logged(RenderQueue.RunOne));
    }
}

public class AppAndThumbnailTests : SceneTest
{
    [Fact]
    public void RunApplicationStartsAnInstalledPackageWithExtrasAndSkipsAMissingOne()
    {
        android.content.pm.PackageManager.installed.Add("com.example.game");
        RunApp.RunApplication("com.example.game", new KeyValuePair<string, string>("level", "2"));
        // The uninstalled package must start nothing, so only one intent is recorded.
        RunApp.RunApplication("com.example.missing", new KeyValuePair<string, string>("level", "3"));
        var intent = Assert.Single(Activity.startedActivities);
        Assert.Equal(("com.example.game", "2"), (intent.package, intent.extras["level"]));
    }

    [Fact]
    public void DownLoadStartsAViewIntentForTheUrl()
    {
        RunApp.DownLoad("http://127.0.0.1/app.apk");
        var intent = Assert.Single(Activity.startedActivities);
        Assert.Equal(("android.intent.action.VIEW", "http://127.0.0.1/app.apk"), (intent.action, intent.data.ToString()));
        AndroidActivity.GetActivity("com.unity3d.player.UnityPlayer", "currentActivity").Call("startActivity", intent);
        Assert.Equal(2, Activity.startedActivities.Count);
    }

    [Fact]
    public void ThumbnailOfTheSdcardMovieShowsOnTheRendererAndMuteReachesTheActivity()
    {
        com.unity3d.player.UnityPlayerActivity.sdcard = Path.GetDirectoryName(TempFile("test.mp4", Convert.FromBase64String(PngBase64)));
        var go = new GameObject("Thumbnail");
        go.AddComponent<MeshRenderer>();
        go.AddComponent<TestThumbnaailUtils>();
        Frames(1);
        Texture thumbnail = go.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((3, 2), (thumbnail.width, thumbnail.height));

        new GameObject("Player").AddComponent<VALSATIAMoviePlayer>().SetMute(true);
        Assert.True(Activity.muted);
        ExternFunction.SetMute(false);
        Assert.False(Activity.muted);
    }
}
