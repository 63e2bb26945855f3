// Stand-ins for the Java classes that the scripts reach through the Android bridge (not Android's
// code): the Unity activity with the product's Java side, the package manager, intents, the
// looper and choreographer, the media player and boxed longs. Only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        /// <summary>The folder that stands for the device's /sdcard (setting: SDCARD in the environment).</summary>
        public static string sdcard = Environment.GetEnvironmentVariable("SDCARD") ?? Path.Combine(Path.GetTempPath(), "sdcard");

        public readonly List<android.content.Intent> startedActivities = new List<android.content.Intent>();
        public bool muted;

        public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();
        public android.content.pm.PackageManager getPackageManager() => new android.content.pm.PackageManager();
        public void startActivity(android.content.Intent intent) => startedActivities.Add(intent);
        public void Mute(bool isMute) => muted = isMute;

        /// <summary>A picture stands for its own thumbnail: the file's bytes.</summary>
        public static byte[] GetThumbnail(string path) =>
            File.ReadAllBytes(path.StartsWith("/sdcard/") ? Path.Combine(sdcard, path.Substring(8)) : path);

        // The Bluetooth hand controller: the host connects it and feeds its packets.
        public bool bluetoothConnected;
        public readonly Queue<byte[]> bluetoothPackets = new Queue<byte[]>();
        public bool IsConnected() => bluetoothConnected;
        public void StopBlueTooth() => bluetoothConnected = false;
        public byte[] GetSourceData()
        {
            lock (bluetoothPackets) return bluetoothPackets.Count > 0 ? bluetoothPackets.Dequeue() : new byte[0];
        }
    }
}

namespace android.content.pm
{
    public class PackageManager
    {
        /// <summary>The packages installed on the stand-in device.</summary>
        public static readonly HashSet<string> installed = new HashSet<string>();
        public android.content.Intent getLaunchIntentForPackage(string packageName) =>
            installed.Contains(packageName) ? new android.content.Intent { action = "android.intent.action.MAIN", package = packageName } : null;
    }
}

namespace android.content
{
    public class Intent
    {
        public string action, package;
        public android.net.Uri data;
        public readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        public Intent setAction(string value) { action = value; return this; }
        public Intent setData(android.net.Uri value) { data = value; return this; }
        public Intent putExtra(string name, string value) { extras[name] = value; return this; }
    }
}

namespace android.net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace android.os
{
    public class Build
    {
        public static string MODEL = "stand-in";
    }

    /// <summary>A thread's message loop; its thread dies with the process, as an app's threads do.</summary>
    public class Looper
    {
        [ThreadStatic] static Looper mine;
        readonly List<(object key, Action run)> queue = new List<(object, Action)>();
        bool quitting;

        public static void prepare()
        {
            Thread.CurrentThread.IsBackground = true;
            mine = new Looper();
        }
        public static Looper myLooper() => mine;

        /// <summary>Runs what was posted, about every 16 ms, until quit.</summary>
        public static void loop()
        {
            Looper l = mine;
            while (true)
            {
                (object, Action)[] due;
                lock (l.queue)
                {
                    if (!l.quitting) Monitor.Wait(l.queue, 16);
                    if (l.quitting) return;
                    due = l.queue.ToArray();
                    l.queue.Clear();
                }
                foreach (var (_, run) in due) run();
            }
        }

        public void quit()
        {
            lock (queue) { quitting = true; Monitor.PulseAll(queue); }
        }
        internal void Post(object key, Action run) { lock (queue) queue.Add((key, run)); }
        internal void Remove(object key) { lock (queue) queue.RemoveAll(e => e.key == key); }
    }
}

namespace android.view
{
    public class Choreographer
    {
        [ThreadStatic] static Choreographer mine;
        readonly android.os.Looper looper = android.os.Looper.myLooper();
        public static Choreographer getInstance() => mine ??= new Choreographer();

        /// <summary>The callback's doFrame gets the frame time in nanoseconds on the next frame.</summary>
        public void postFrameCallback(AndroidJavaProxy callback) => looper.Post(callback, () =>
            callback.Invoke("doFrame", new[] { new AndroidJavaObject(new java.lang.Long((long)(Stopwatch.GetTimestamp() * (1e9 / Stopwatch.Frequency)))) }));
        public void removeFrameCallback(AndroidJavaProxy callback) => looper.Remove(callback);
    }
}

namespace android.media
{
    /// <summary>Keeps its listeners and calls them when the native plugin reports an event.</summary>
    public class MediaPlayer
    {
        delegate void EventFn(IntPtr player, int what, int arg1, int arg2);
        static readonly EventFn events = OnNativeEvent;
        [DllImport("VFDawnSDKPlugin")] static extern void VFStubSetMediaPlayerCallback(EventFn fn);
        static MediaPlayer() { VFStubSetMediaPlayerCallback(events); }

        AndroidJavaProxy prepared, completion, error, info, seekComplete, sizeChanged;
        public void setOnPreparedListener(AndroidJavaProxy listener) => prepared = listener;
        public void setOnCompletionListener(AndroidJavaProxy listener) => completion = listener;
        public void setOnErrorListener(AndroidJavaProxy listener) => error = listener;
        public void setOnInfoListener(AndroidJavaProxy listener) => info = listener;
        public void setOnSeekCompleteListener(AndroidJavaProxy listener) => seekComplete = listener;
        public void setOnVideoSizeChangedListener(AndroidJavaProxy listener) => sizeChanged = listener;

        // The event numbers the plugin stand-in reports.
        const int Prepared = 1, Completion = 2, SeekComplete = 3, VideoSize = 4, Error = 5;

        static void OnNativeEvent(IntPtr player, int what, int arg1, int arg2)
        {
            var mp = (MediaPlayer)GCHandle.FromIntPtr(player).Target;
            var self = new AndroidJavaObject(mp);
            switch (what)
            {
                case Prepared: mp.prepared?.Invoke("onPrepared", new object[] { self }); break;
                case Completion: mp.completion?.Invoke("onCompletion", new object[] { self }); break;
                case SeekComplete: mp.seekComplete?.Invoke("onSeekComplete", new object[] { self }); break;
                case VideoSize: mp.sizeChanged?.Invoke("onVideoSizeChanged", new object[] { self, arg1, arg2 }); break;
                case Error:
                    // An error the listener does not handle ends playback with a completion.
                    var handled = mp.error?.Invoke("onError", new object[] { self, arg1, arg2 });
                    if (handled == null || !(bool)handled.obj)
                        mp.completion?.Invoke("onCompletion", new object[] { self });
                    break;
            }
        }
    }
}

namespace java.lang
{
    public class Long
    {
        readonly long value;
        public Long(long value) { this.value = value; }
        public long longValue() => value;
        public Class getClass() => new Class(GetType().FullName);
    }

    public class Class
    {
        readonly string name;
        public Class(string name) { this.name = name; }
        public string getName() => name;
    }
}

namespace UC_Glass.Distortion
{
    /// <summary>Stand-in for the head-tracking device: reports the pose the host sets.</summary>
    public static class HeadTrackingAndroid
    {
        public static Quaternion pose = Quaternion.identity;
        public static bool initialized;
        public static void Initialize() => initialized = true;
        public static Quaternion GetQuaternionUpdate() => pose;
    }
}
