/*
 * Plays the last stored media path and mounts the resulting texture on the screen. Start reads
 * "LastPlay" from PlayerPrefs and, on Android, plays it when it is an http URL or an existing
 * file; otherwise it keeps LogoTexture. It then attaches the texture, builds the screen type and
 * resizes it.
 */
using UnityEngine;
using System.IO;

public class VALSATIAMediaControllor : VFMediaController
{

	// Use this for initialization
    protected override void Start()
    {
        // Falls back to the current playUrl when no path was stored.
        playUrl = PlayerPrefs.GetString("LastPlay",playUrl);
        print("Move To Play Is: " + playUrl);
        if (moviePlayer == null)
        {
            moviePlayer = GetComponent<VFMoviePlayer>();
        }
        Texture2D t = LogoTexture;
        if (Application.platform == RuntimePlatform.Android && !string.IsNullOrEmpty(playUrl))
        {
            if (IsNetWorkStream(playUrl)||File.Exists(playUrl))
            {
                // Types before CylinderFlat360 are the plane types, which get a 960x640 surface;
                // surround types get 4096x4096.
                if (ScreenType < VFMovieScreen.ScreenType.CylinderFlat360)
                {
                    t = moviePlayer.Play(playUrl, 960, 640);
                }
                else
                {

                    t = moviePlayer.Play(playUrl, 4096, 4096);
                }
            }
        }
         // Attach runs before Switch, so the screens built by Switch pick up this material.
         screen.Attach(t, Shader.Find("Unlit/Texture"));
         screen.Switch(ScreenType);
         screen.Resize(width, height);

         if (testGo)
         {
             testGo.GetComponent<MeshRenderer>().material.mainTexture = t;
         }
    }
    private bool IsNetWorkStream(string url)
    {
        bool ret = false;
        if (url.Contains("http://"))
        {
            ret = true;
        }
        return ret;
    }
}
