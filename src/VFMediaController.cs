/*
 * Starts playback into a texture and shows it on a VFMovieScreen. Start falls back to the
 * VFMoviePlayer on this object. It plays playUrl only on Android with a non-empty URL and
 * otherwise keeps LogoTexture. It then attaches the texture with an unlit shader, sets the screen
 * shape and size, and mirrors the texture onto testGo if one is set. Update resizes the screen
 * whenever the player reports a different video size.
 */
using UnityEngine;

/// <summary>
/// Media controller.
/// Controlling the MediaPlayer + Screen Handler
/// </summary>
public class VFMediaController : MonoBehaviour
{
    // allow switching the prefab
    public VFMoviePlayer moviePlayer;

    public VFMovieScreen screen;

    public Texture2D LogoTexture;

    public string playUrl = string.Empty;

    public VFMovieScreen.ScreenType ScreenType = VFMovieScreen.ScreenType.Plane2D;

    public GameObject testGo;

    protected int width = 960, height = 540;

    protected virtual void Start()
    {
        Debug.Log("Movie To Play Is: " + playUrl);

        if (moviePlayer == null)
        {
            moviePlayer = this.GetComponent<VFMoviePlayer>();
        }

        Texture2D mtexture = LogoTexture;                    //ball can be your own Logo

        if (Application.platform == RuntimePlatform.Android && !string.IsNullOrEmpty(playUrl))
        {
            // Screen types ordered at or after CylinderFlat360 get a 4096 by 4096 surface, and the
            // others get 960 by 640.
            if (ScreenType >= VFMovieScreen.ScreenType.CylinderFlat360)
            {
                mtexture = moviePlayer.Play(playUrl, 4096, 4096);
            }
            else
            {
                
                mtexture = moviePlayer.Play(playUrl, 960, 640);
            }
        }

        //attach the movie texture to the movie screen.
        screen.Attach(mtexture,Shader.Find("Unlit/Texture"));
        screen.Switch(ScreenType);
        screen.Resize(width, height);

        if (testGo)
        {
            testGo.GetComponent<MeshRenderer>().material.mainTexture = mtexture;
        }
    }

    protected void Update()
    {
        if (width != moviePlayer.video_width || height != moviePlayer.video_height)
        {
            screen.Resize(moviePlayer.video_width, moviePlayer.video_height);
            width = moviePlayer.video_width;
            height = moviePlayer.video_height;
        }
    }
}
