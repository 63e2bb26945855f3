/*
 * Extends the movie player with a single static instance, step-wise fast seeking and a replay
 * trigger. Play records each URL in LastPlayVedio.LastPlay, and setting pl to eLoop makes the next
 * Update reload that URL through the "Screen" object's controller. Play, Resume and StartFastPlay
 * each stop any running fast-seek coroutine first, so at most one runs and no pending seeks
 * override normal playback.
 */
using UnityEngine;
using System.Collections;
public class VALSATIAMoviePlayer : VFMoviePlayer
{
     
    /// <summary>
    /// Set to eLoop to request one replay of the last URL on the next Update.
    /// </summary>
    [HideInInspector]
    public PlayListStatus pl = PlayListStatus.eNone;
    public enum PlayListStatus
    {
        eNone,
        eLoop
    }
    [HideInInspector]
    public static VALSATIAMoviePlayer instance=null;
    /// <summary>
    /// Handle of the running FastPlay coroutine, or null when none is running.
    /// </summary>
    Coroutine fastPlayCor=null;
    public void SetMute(bool isMute)
    {
        ExternFunction.SetMute(isMute);
    }
    /// <summary>
    /// Play the movie from the specified url.    
    /// </summary>
    /// <returns>The movie thumbnail.</returns>
    /// <param name="url">URL.</param>
    /// <param name="surface_width_pixels">Surface width pixels.</param>
    /// <param name="surface_height_pixeles">Surface height pixeles.</param>
    public override Texture2D Play(string url, int surface_width_pixels, int surface_height_pixeles)
    {
        if (fastPlayCor != null)
        {
            StopCoroutine(fastPlayCor);
            fastPlayCor = null;
        }
        LastPlayVedio.LastPlay = url;
        return base.Play(url, surface_width_pixels, surface_height_pixeles);
    }
    public override void Resume()
    {
        if (fastPlayCor != null)
        {
            StopCoroutine(fastPlayCor);
            fastPlayCor = null;
        }
        base.Resume();
    }
    /// <summary>
    /// Starts the fast play.
    /// </summary>
    /// <param name="isFastReverse">If set to <c>true</c> is fast reverse.</param>
    public void StartFastPlay(bool isFastReverse)
    {
        // Pausing first leaves the coroutine to move the position through Seek alone.
        Pause();
        if (fastPlayCor != null)
        {
            StopCoroutine(fastPlayCor);
            fastPlayCor = null;
        }
        fastPlayCor = StartCoroutine(FastPlay(isFastReverse));
    }
    /// <summary>
    /// Seeks forward or backward step by step.
    /// </summary>
    /// <returns>The play.</returns>
    /// <param name="isFastReverse">If set to <c>true</c> is fast reverse.</param>
    protected IEnumerator FastPlay(bool isFastReverse)
    {
        int curPos = currentPosition;
        // The loop runs only while the position is strictly between 0 and duration, so starting at
        // 0 does nothing; for example, reversing from 2500 seeks to 1500, then 500, then 0, and
        // stops.
        while (curPos < duration && curPos>0)
        {
            if (isFastReverse)
            {
                curPos -= 1000;
            }
            else
            {
                curPos += 1000;
            }
            curPos = Mathf.Clamp(curPos, 0, (int)duration);
            print("Seek Function:"+curPos.ToString());
            Seek(curPos);
            // One 1000-unit step every 0.15 s, so a position in milliseconds moves about 6.7 times
            // faster than normal.
            yield return new WaitForSeconds(0.15f);
        }
    }
  
    public Texture2D ChangeMovie(string url, int surface_width_pixels, int surface_height_pixeles)
    {
        // Stop and ResetPlayer run before Play, so the new URL starts on a reset player.
        Stop();
        ResetPlayer();
        return Play(url, surface_width_pixels, surface_height_pixeles);
    }

    protected override void Update()
    {
        base.Update();
        // The request is handled once, because pl goes back to eNone after the replay is issued.
        if (pl==PlayListStatus.eLoop)
        {
            print("On Replay");
            PlayMovie(LastPlayVedio.LastPlay);
            pl = PlayListStatus.eNone;
        }
    }
    void PlayMovie(string path)
    {
        // Needs a scene object named "Screen" that carries a VFMediaController.
        GameObject go = GameObject.Find("Screen");
        VFMediaController mediaController = go.GetComponent<VFMediaController>();

        print("Change Media Source: " + path);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        Texture2D tx;
        // Same size rule as VALSATIAMediaControllor: plane types get 960x640 and surround types
        // 4096x4096.
        if (mediaController.ScreenType < VFMovieScreen.ScreenType.CylinderFlat360)
        {
            tx = VALSATIAMoviePlayer.instance.ChangeMovie(path, 960, 640);
        }
        else
        {
            tx = VALSATIAMoviePlayer.instance.ChangeMovie(path, 4096, 4096);
        }
        mediaController.screen.Attach(tx,Shader.Find("Unlit/Texture"));
    }
    void Awake()
    {
        // Destroy on the previous instance removes that component, so the newest player becomes
        // the static instance.
        if (null != instance)
        {
            Destroy(instance);
            instance = null;
        }
        instance = this;
    }
}
