/*
 * Drives an Android MediaPlayer through a native plugin and renders its video into a Unity
 * texture. Start builds Java listener proxies, then creates the MediaPlayer on the Android UI
 * thread, registers the proxies and stores the native handle in pMediaPlayer. Play allocates the
 * texture and returns it at once, while DelayPlay replaces the surface on the render thread, waits
 * for it and starts the URL on the UI thread. Player calls go to the UI thread and surface work
 * goes to the render thread. Listener callbacks write position, duration and video size back into
 * the public fields.
 */
using UnityEngine;
using System.Collections;
using System.Threading;          //support for multi-thread
using System;


public class VFMoviePlayer : MonoBehaviour
{
    [HideInInspector]
    public Texture2D movie_texture;

    /// <summary>
    /// Last playback position read from the plugin. It is refreshed on Pause, on seek completion,
    /// and when Update's periodic poll finds the status equal to STStarted.
    /// </summary>
    [HideInInspector]
    public int currentPosition;

    [HideInInspector]
    public long duration;

    [HideInInspector]
    public int video_width,video_height;

    [HideInInspector]
    public int mtid;

    [HideInInspector]
    public Thread mediaThread;                      // not used in android, yet i will leave it here

    /// <summary>
    /// Compared against the ST constants below. It is written only from Update's UI-thread
    /// callback.
    /// </summary>
    [HideInInspector]
    public int mediaplayer_status;


    /// <summary>
    /// Fully qualified Java interface names, one for each proxy. The $ selects a listener interface
    /// nested inside android.media.MediaPlayer.
    /// </summary>
    protected const string PreparedListenerPackage = "android.media.MediaPlayer$OnPreparedListener";
    protected const string CompleteListenerPackage = "android.media.MediaPlayer$OnCompletionListener";
    protected const string ErrorListenerPackage    = "android.media.MediaPlayer$OnErrorListener";
    protected const string InfoListenerPackage     = "android.media.MediaPlayer$OnInfoListener";
    protected const string SeekCompleteListenerPackage = "android.media.MediaPlayer$OnSeekCompleteListener";
    protected const string VideoSizeChangedListenerPackage = "android.media.MediaPlayer$OnVideoSizeChangedListener";
    protected const string MediaPlayerPackage = "android.media.MediaPlayer";


    //behaviour listeners
    protected PreparedListener             al;
    protected CompleteListener              cl;
    protected ErrorListener                  el;
    protected InfoListener                    il;
    protected SeekCompleteListener       scl;
    protected VideoSizeChangedListener   vcl;
    //status field

    public const int STIdle = 0;
    public const int STStarted = 1;
    public const int STPaused = 2;
    public const int STPlaybackFinished = 3;
    public const int STStopped = 4;
    public const int STEnd = 5;
    public const int STError = 6;

    /// <summary>
    /// Native surface bound to movie_texture, where zero means none. DelayPlay polls this field to
    /// learn that the render-thread creation has finished.
    /// </summary>
    [HideInInspector]
    public IntPtr pMediaSurface = IntPtr.Zero;

    [HideInInspector]
    public IntPtr pMediaPlayer = IntPtr.Zero;

    protected virtual void Awake()
    {
        
    }

    IEnumerator Start()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            yield break;
        }

        yield return 1;

        al = new PreparedListener(this, PreparedListenerPackage);
        cl = new CompleteListener(this, CompleteListenerPackage);
        el = new ErrorListener(this, ErrorListenerPackage);
        il = new InfoListener(this, InfoListenerPackage);
        scl = new SeekCompleteListener(this, SeekCompleteListenerPackage);
        vcl = new VideoSizeChangedListener(this, VideoSizeChangedListenerPackage);

        AndroidUtility.RunOnUIThread(() =>          // MediaPlayer做任何操作都必须在UIThrad中
        {
            AndroidJavaObject jo = new AndroidJavaObject(MediaPlayerPackage);

            jo.Call("setOnPreparedListener", al);
            jo.Call("setOnCompletionListener", cl);
            jo.Call("setOnErrorListener", el);
            jo.Call("setOnInfoListener", il);
            jo.Call("setOnSeekCompleteListener", scl);
            jo.Call("setOnVideoSizeChangedListener", vcl);

            // pMediaPlayer stays zero until this runs. Pause, Resume, Seek, Stop, ResetPlayer and
            // Release do nothing while it is zero.
            pMediaPlayer = VFPluginManager.VFCreateMediaPlayer(jo.GetRawObject());
        });
    }

    /// <summary>
    /// Destroys any earlier texture immediately before making a new RGBA32 one. It reads the native
    /// pointer on the main thread as an int id, because DelayPlay and the render thread receive
    /// only that id. It returns before playback has started.
    /// </summary>
    public virtual Texture2D Play(string url, int surface_width_pixels, int surface_height_pixeles)
    {
        if (movie_texture)
        {
            DestroyImmediate(movie_texture);
        }
        movie_texture = new Texture2D(surface_width_pixels, surface_height_pixeles, TextureFormat.RGBA32, false);

        mtid = movie_texture.GetNativeTexturePtr().ToInt32();
        StartCoroutine(DelayPlay(url, surface_width_pixels, surface_height_pixeles));

        return movie_texture;
    }

    /// <summary>
    /// Queues release of the previous surface on the render thread, then yields two frames before
    /// creating the new one, reading the texture id after the first yield.
    /// </summary>
    IEnumerator DelayPlay(string url, int surface_width_pixels, int surface_height_pixeles)
    {
        if (pMediaSurface != IntPtr.Zero)
        {
            VFPluginManager.RunOnRenderThread(() =>
            {
                VFPluginManager.VFGraphicSurfaceRelease(pMediaSurface);
                pMediaSurface = IntPtr.Zero;
            });
        }

        yield return 0;

        /// stop改变romtex的width和height时,此处阻塞
        int texid = mtid;
        Debug.Log("texid:" + texid);

        yield return 0;

        if (Application.platform != RuntimePlatform.Android)
        {
            yield break;
        }

        // The surface is created on the render thread from the texture id. This coroutine polls
        // each frame until the callback stores a nonzero handle, and only then hands the player,
        // surface and URL to the UI thread.
        VFPluginManager.RunOnRenderThread(() =>
        {
            pMediaSurface = VFPluginManager.VFGrapihcSurfaceSize(texid, surface_width_pixels, surface_height_pixeles);
        });
        while (pMediaSurface == IntPtr.Zero)
        {
            yield return 0;
        }

        AndroidUtility.RunOnUIThread(() =>
        {
            VFPluginManager.VFMediaPlayerPlay(pMediaPlayer, pMediaSurface, url);
        });
    }

    /// <summary>
    /// The position is sampled before pausing, so currentPosition holds where playback stopped. The
    /// zero check runs inside the UI-thread callback, in sequence with Release.
    /// </summary>
    public void Pause()
    {
        AndroidUtility.RunOnUIThread(() =>
        {
            if (pMediaPlayer != IntPtr.Zero)
            {
                currentPosition = (int)VFPluginManager.VFMediaPlayerGetPosition(pMediaPlayer);

                VFPluginManager.VFMediaPlayerPause(pMediaPlayer);
            }
        });
    }

    public virtual void Resume()
    {
        AndroidUtility.RunOnUIThread(() =>
        {
            if (pMediaPlayer != IntPtr.Zero)
            {
                VFPluginManager.VFMediaPlayerResume(pMediaPlayer);
            }
        });
    }

    /// <summary>
    /// Frees the native player on the UI thread and then zeroes pMediaPlayer, which is the field
    /// OnDestroy waits on.
    /// </summary>
    public void Release()                   /// to end the scene
    {
        Debug.Log("ToRelease ScriptThread!!!!!!!!");

        AndroidUtility.RunOnUIThread(() =>
        {
            Debug.Log("ToRelease UIThread!!!!!!!!!!");
            if (pMediaPlayer != IntPtr.Zero)
            {
                VFPluginManager.VFMediaPlayerRelease(pMediaPlayer);
                pMediaPlayer = IntPtr.Zero;
            }
        });
    }

    /// <summary>
    /// The zero check on the calling thread only logs. The real guard is repeated inside the
    /// UI-thread callback, since Start and Release set or clear the handle on that thread. Stop and
    /// ResetPlayer follow the same pattern.
    /// </summary>
    public void Seek(int pos)
    {
        Debug.Log("Unity: Want to Seek:" + pos);

        if (pMediaPlayer == IntPtr.Zero)
        {
            Debug.Log("Player not Init");
        }

        AndroidUtility.RunOnUIThread(() =>
        {
            if (pMediaPlayer != IntPtr.Zero)
                VFPluginManager.VFMediaPlayerSeek(pMediaPlayer, pos);
        });
    }

    public void Stop()
    {
        if (pMediaPlayer == IntPtr.Zero)
        {
            Debug.Log("Player not Init");
        }

        AndroidUtility.RunOnUIThread(() =>
        {
            if (pMediaPlayer != IntPtr.Zero)
                VFPluginManager.VFMediaPlayerStop(pMediaPlayer);
        });
    }

    public void ResetPlayer()
    {
        if (pMediaPlayer == IntPtr.Zero)
        {
            Debug.Log("Player not Init");
        }

        AndroidUtility.RunOnUIThread(() =>
        {
            if (pMediaPlayer != IntPtr.Zero)
                VFPluginManager.VFMediaPlayerGetReset(pMediaPlayer);
        });
    }


    /// <summary>
    /// Disabling pauses rather than releases, so the native player and surface are kept.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("OnDisable");
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Pause();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause : " + pauseStatus);

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if (pauseStatus)
        {
            Pause();
        }
        else
        {
            Resume();
        }
    }

    /// <summary>
    /// Queues player release on the UI thread and surface release on the render thread. It then
    /// blocks the main thread in 30 ms sleeps until the UI-thread callback has zeroed pMediaPlayer.
    /// </summary>
    void OnDestroy()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Release();
        VFPluginManager.RunOnRenderThread(() =>
        {
            if (pMediaSurface != IntPtr.Zero)
            {
                VFPluginManager.VFGraphicSurfaceRelease(pMediaSurface);
            }
        });

        while (pMediaPlayer != IntPtr.Zero)
        {
            Thread.Sleep(30);                                 //heck working
        }
    }

    /// <summary>
    /// Polling is gated by VFTimeUtil.SecondChanged on the level time, which keeps plugin queries
    /// off most frames. The status, and the position while started, are read on the UI thread and
    /// stored in the public fields.
    /// </summary>
    protected virtual void Update()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }


        if (VFTimeUtil.SecondChanged(Time.timeSinceLevelLoad))
        {
            AndroidUtility.RunOnUIThread(() =>
            {
                if (pMediaPlayer != IntPtr.Zero)
                {
                    mediaplayer_status = VFPluginManager.VFMediaPlayerStatus(pMediaPlayer);
                    if (mediaplayer_status == STStarted)
                    {
                        currentPosition = (int)VFPluginManager.VFMediaPlayerGetPosition(pMediaPlayer);
                        /////Debug-Only
                        Debug.Log("Playback: Duration = " + VFPluginManager.VFMediaPlayerGetDuration(pMediaPlayer));
                        Debug.Log("Playback: currentPosition = " + VFPluginManager.VFMediaPlayerGetPosition(pMediaPlayer));
                    }
                }
            });
        }

    }

    public void OnError(int what, int extra)
    {
        Debug.LogError("Playback cousres Error! what:" + what + " Extra:" + extra);

        AndroidUtility.RunOnUIThread(() =>
        {
            VFPluginManager.VFMediaPlayerOnError(pMediaPlayer, what, extra);
        });
    }


    public void OnInfo(int what, int extra)
    {
        Debug.Log("OnInfo: what" + what + " ,Extra:" + extra);
    }

    /// <summary>
    /// Only stores the size. VFMediaController's Update detects the change and resizes its screen
    /// to match.
    /// </summary>
    public void OnVideoSizeChanged(int w, int h)
    {
        video_width = w;
        video_height = h;
    }

    #region Listeners
    /// <summary>
    /// Base for the Java proxies. It passes the interface name to AndroidJavaProxy and keeps the
    /// owning player, so callbacks can reach its handle and fields.
    /// </summary>
    public class ListenerBase : AndroidJavaProxy
    {
        protected VFMoviePlayer _mt;
        public ListenerBase(VFMoviePlayer mt, string package)
            : base(package)
        {
            _mt = mt;
        }
    }

    public class PreparedListener : ListenerBase
    {
        public PreparedListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        /// <summary>
        /// On the UI thread, tells the plugin the player is prepared and then reads the duration,
        /// in that order.
        /// </summary>
        public void onPrepared(AndroidJavaObject mp)
        {
            AndroidUtility.RunOnUIThread(() =>
            {
                VFPluginManager.VFMediaPlayerOnPrepared(_mt.pMediaPlayer);
                _mt.duration = VFPluginManager.VFMediaPlayerGetDuration(_mt.pMediaPlayer);
            });
        }
    }

    public class CompleteListener : ListenerBase
    {
        public CompleteListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        /// <summary>
        /// Reports completion to the plugin, then resets the player and sets the owner's pl field
        /// to eLoop. Because _mt is cast to VALSATIAMoviePlayer, an owner of any other type throws
        /// InvalidCastException here.
        /// </summary>
        public void onCompletion(AndroidJavaObject mp)
        {
            AndroidUtility.RunOnUIThread(() =>
            {
                VFPluginManager.VFMediaPlayerOnComplete(_mt.pMediaPlayer);
            });

            _mt.ResetPlayer();                                              //会产生解码线程，得到Complete Status之后必须杀掉
            ((VALSATIAMoviePlayer)_mt).pl = VALSATIAMoviePlayer.PlayListStatus.eLoop;

            Debug.Log("OnCompleteListener And Vedio Name is:" + LastPlayVedio.LastPlay);
        }
    }

    public class ErrorListener : ListenerBase
    {
        public ErrorListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        /// <summary>
        /// Returning false tells MediaPlayer that the error was not handled, so Android goes on to
        /// call the completion listener.
        /// </summary>
        public bool onError(AndroidJavaObject mp, int what, int extra)
        {
            _mt.OnError(what, extra);
            return false;
        }
    }

    public class InfoListener : ListenerBase
    {
        public InfoListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        /// <summary>
        /// Returns false, and the info code is only logged.
        /// </summary>
        public bool onInfo(AndroidJavaObject mp, int what, int extra)
        {
            _mt.OnInfo(what, extra);
            return false;
        }
    }

    public class SeekCompleteListener : ListenerBase
    {
        public SeekCompleteListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        /// <summary>
        /// Reads the position on the callback thread directly instead of posting to the UI thread
        /// as the other listeners do.
        /// </summary>
        public void onSeekComplete(AndroidJavaObject mp)
        {
            _mt.currentPosition = (int)VFPluginManager.VFMediaPlayerGetPosition(_mt.pMediaPlayer);
        }
    }

    public class VideoSizeChangedListener : ListenerBase
    {
        public VideoSizeChangedListener(VFMoviePlayer mt, string package)
            : base(mt, package)
        {
        }

        public void onVideoSizeChanged(AndroidJavaObject mp, int width, int height)
        {
            _mt.OnVideoSizeChanged(width, height);
        }
    }

    #endregion
}
