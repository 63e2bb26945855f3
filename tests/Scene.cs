/*
 * Gives every test a fresh engine. The constructor resets the scene, preferences, platform, quit
 * flag, time utility, started activities, the plugin's stub pose and its framework environment,
 * and Dispose resets the scene again. The helpers build inactive objects, buttons, a main camera
 * and temp files, run frames, and capture console output.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scene building and frame running shared by the tests; each test starts from an empty scene.</summary>
public abstract class SceneTest : IDisposable
{
    public const string PngBase64 = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAYAAACddGYaAAAAEUlEQVR4nGP4z8DwH4YZkDkAm34L9XKwuTwAAAAASUVORK5CYII=";
    protected static readonly com.unity3d.player.UnityPlayerActivity Activity = com.unity3d.player.UnityPlayer.currentActivity;

    [DllImport("VFDawnSDKPlugin")] protected static extern void VFStubSetPose(float x, float y, float z, float w);
    [DllImport("VFDawnSDKPlugin")] protected static extern int VFStubSensorOn();

    protected SceneTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Application.platform = RuntimePlatform.Android;
        Application.quitRequested = false;
        VFTimeUtil.last = 0;
        Activity.startedActivities.Clear();
        // The identity quaternion gives a level pose before any test sets one.
        VFStubSetPose(0, 0, 0, 1);
        VFPluginManager.ReleaseFrameworkEnv();
    }

    public virtual void Dispose() => Engine.Reset();

    /// <summary>An inactive object, so that fields can be set before Awake, as the inspector does.</summary>
    protected static GameObject Inactive(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    protected static void Frames(int count, int sleepMs = 0)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
            // Sleeping lets native threads, such as the movie player's, move on in real time
            // between frames.
            if (sleepMs > 0) Thread.Sleep(sleepMs);
        }
    }

    /// <summary>A UI button whose target graphic is an image on the same object.</summary>
    protected static Button ButtonWithImage(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        var button = go.AddComponent<Button>();
        button.image = go.AddComponent<Image>();
        return button;
    }

    protected static Camera MainCamera()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        return go.AddComponent<Camera>();
    }

    protected static string TempFile(string name, byte[] bytes)
    {
        // A file of the same name is overwritten, so a later test reuses the path with new bytes.
        string path = Path.Combine(Path.GetTempPath(), "vrplayer-tests", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        return path;
    }

    protected static string Logged(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally block restores the previous writer even when the action fails an assertion,
        // so later output is not lost.
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>
    /// The default tolerance of 1e-3 absorbs float rounding in angles and positions.
    /// </summary>
    protected static void Near(float expected, float actual, float tolerance = 1e-3f) =>
        Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");
}
