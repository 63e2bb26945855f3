/*
 * Builds the video scene, a main camera with CommonCamera and a "Screen" object holding movie
 * player, screen and media controller, then checks playback through the plugin's media player. The
 * checks cover which eye objects and texture sizes each screen type gets, pause, seek, resume,
 * fast play, replay on completion, error logging and app pause. Status reads the native player's
 * state, while mediaplayer_status, currentPosition and duration are the player's own fields.
 * OverlayTests adds the Vedio2D control panel on top and drives its buttons and progress bar by
 * calling their pointer handlers directly. Tests sleep so that the native player advances in real
 * time before a poll reads its position.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ScreenType = VFMovieScreen.ScreenType;

/// <summary>The "Screen" object with player, screen and controller, under a main camera whose
/// CommonCamera sets up the plugin's render thread.</summary>
public abstract class VideoSceneTest : SceneTest
{
    protected VALSATIAMoviePlayer player;
    protected VFMovieScreen screen;
    protected VALSATIAMediaControllor controller;
    /// <summary>
    /// One shared temp file serves as the movie for every test.
    /// </summary>
    protected static readonly string Movie = TempFile("movie.mp4", new byte[64]);

    protected int Status => VFPluginManager.VFMediaPlayerStatus(player.pMediaPlayer);

    protected void BuildVideoScene(ScreenType type, string lastPlay = null)
    {
        // The controller reads LastPlay when it starts, so the path is stored before the objects
        // are built; null selects the shared movie.
        PlayerPrefs.SetString("LastPlay", lastPlay ?? Movie);
        var camera = Inactive("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera is activated before the screen object, so CommonCamera is already running
        // when the player starts.
        camera.AddComponent<CommonCamera>();
        camera.SetActive(true);
        var go = Inactive("Screen");
        player = go.AddComponent<VALSATIAMoviePlayer>();
        screen = go.AddComponent<VFMovieScreen>();
        controller = go.AddComponent<VALSATIAMediaControllor>();
        controller.screen = screen;
        controller.ScreenType = type;
        controller.LogoTexture = new Texture2D(2, 2);
        go.SetActive(true);
        // Four frames let the controller build the screen and start playback before the test
        // checks anything.
        Frames(4);
    }

    /// <summary>Enough frames for the once-a-second poll.</summary>
    protected static void Poll() => Frames(31);
}

public class MoviePlaybackTests : VideoSceneTest
{
    [Theory]
    [InlineData(ScreenType.Plane2D, "2DScreen", 25, "2DScreen", 25, 960)]
    [InlineData(ScreenType.PlaneLR3D, "LeftScreen", 29, "RightScreen", 30, 960)]
    [InlineData(ScreenType.PlaneUD3D, "UpScreen", 29, "DownScreen", 30, 960)]
    [InlineData(ScreenType.Surround2D, "2DScreen", 25, "2DScreen", 25, 4096)]
    [InlineData(ScreenType.SurroundLR3D, "LeftScreen", 29, "RightScreen", 30, 4096)]
    [InlineData(ScreenType.SurroundUD3D, "UpScreen", 29, "DownScreen", 30, 4096)]
    public void MoviePlaysOnTheScreenBuiltForItsType(ScreenType type, string left, int leftLayer, string right, int rightLayer, int size)
    {
        BuildVideoScene(type);
        // Stereo types split into named left and right eyes on layers 29 and 30; a 2D type gives
        // one "2DScreen" object on layer 25, which both eye fields hold.
        Assert.Equal((left, leftLayer, right, rightLayer), (screen.lgo.name, screen.lgo.layer, screen.rgo.name, screen.rgo.layer));
        Assert.Equal(size, player.movie_texture.width);
        Assert.Same(player.movie_texture, screen.rgo.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(VFMoviePlayer.STStarted, Status);
        Assert.Equal(60000, player.duration);
        // Plane screens take the aspect of the video size the player reports (960x640); surround ones keep their scale.
        Assert.Equal(size == 960 ? 4f : 1f, screen.transform.localScale.y, 3);
    }

    [Fact]
    public void StereoPlaneEyesSampleTheirHalvesSwitchLRSwapsTheirLayersAndSurroundDropsTheAspect()
    {
        BuildVideoScene(ScreenType.PlaneLR3D);
        // For left-right halves, the left eye's uv[3] ends at u 0.5 and the right eye's uv[0]
        // starts there.
        Assert.Equal(0.5f, screen.lgo.GetComponent<MeshFilter>().mesh.uv[3].x);
        Assert.Equal(0.5f, screen.rgo.GetComponent<MeshFilter>().mesh.uv[0].x);
        screen.SwitchLR();
        // SwitchLR swaps the two eyes' layers, 29 and 30.
        Assert.Equal((30, 29), (screen.lgo.layer, screen.rgo.layer));
        screen.Switch(ScreenType.Surround2D);
        Assert.Equal(Vector3.one, screen.transform.localScale);
    }

    [Fact]
    public void OffAndroidTheLogoIsShownAndNothingPlays()
    {
        Application.platform = RuntimePlatform.LinuxPlayer;
        BuildVideoScene(ScreenType.Plane2D);
        // Off Android, the screen shows the controller's logo and no native player or movie
        // texture is created.
        Assert.Same(controller.LogoTexture, screen.mat.mainTexture);
        Assert.Null(player.movie_texture);
        Assert.Equal(IntPtr.Zero, player.pMediaPlayer);
    }

    [Fact]
    public void BaseControllerPlaysItsUrlWithASurroundSurface()
    {
        var go = Inactive("Screen");
        player = go.AddComponent<VALSATIAMoviePlayer>();
        var baseController = go.AddComponent<VFMediaController>();
        baseController.screen = go.AddComponent<VFMovieScreen>();
        // No CommonCamera is built here; the base controller plays its own playUrl and still
        // produces a surround texture 4096 high within one frame.
        baseController.playUrl = "http://127.0.0.1/movie.mp4";
        baseController.ScreenType = ScreenType.Surround2D;
        go.SetActive(true);
        Frames(1);
        Assert.Equal(4096, player.movie_texture.height);
        Assert.Equal("2DScreen", baseController.screen.lgo.name);
    }

    [Fact]
    public void PauseKeepsThePositionSeekMovesItAndResumeGoesOn()
    {
        BuildVideoScene(ScreenType.Plane2D);
        // 200 ms of real playback puts the paused position between 150 and 5000 ms.
        Thread.Sleep(200);
        player.Pause();
        int paused = player.currentPosition;
        Assert.InRange(paused, 150, 5000);
        Thread.Sleep(100);
        // After another 100 ms and a poll, both the player's status and the plugin's position show
        // that nothing moved while paused.
        Poll();
        Assert.Equal(VFMoviePlayer.STPaused, player.mediaplayer_status);
        Assert.Equal(paused, (int)VFPluginManager.VFMediaPlayerGetPosition(player.pMediaPlayer));

        player.Seek(30000);
        // Seek updates currentPosition at once; after resuming, 100 ms of play must take it to at
        // least 30050.
        Assert.Equal(30000, player.currentPosition);
        player.Resume();
        Thread.Sleep(100);
        Poll();
        Assert.Equal(VFMoviePlayer.STStarted, player.mediaplayer_status);
        Assert.InRange(player.currentPosition, 30050, 40000);
    }

    [Fact]
    public void FastPlayStepsAThousandEachTurnUntilZero()
    {
        BuildVideoScene(ScreenType.Plane2D);
        player.Seek(5000);
        // Fast play pauses the native player and moves the position in steps of 1000 per 0.16 s
        // frame, so two frames take it 2000 forward.
        player.StartFastPlay(false);
        Assert.Equal(VFMoviePlayer.STPaused, Status);
        int first = player.currentPosition;
        Engine.RunFrame(0.16f);
        Engine.RunFrame(0.16f);
        Assert.Equal(first + 2000, player.currentPosition);

        player.Seek(2500);
        // Rewinding from 2500 goes to 1500, then 500, then stops at 0; a further frame makes no
        // seek, so fast play ends there.
        player.StartFastPlay(true);
        for (int i = 0; i < 4; i++)
            Engine.RunFrame(0.16f);
        Assert.Equal(0, player.currentPosition);
        Assert.DoesNotContain("Seek Function", Logged(() => Engine.RunFrame(0.16f)));
    }

    [Fact]
    public void CompletionResetsAndReplaysTheLastMovie()
    {
        BuildVideoScene(ScreenType.Plane2D);
        Texture2D first = player.movie_texture;
        // This is 10 ms before the 60000 ms end, so completion comes within the 50 ms sleep and
        // the next poll logs the replay.
        player.Seek(59990);
        Thread.Sleep(50);
        Assert.Contains("On Replay", Logged(Poll));
        Frames(3);
        // The first movie texture was destroyed and replaced by a new one on the screen material,
        // and playback restarts near the beginning.
        Assert.False(first);
        Assert.Same(player.movie_texture, screen.mat.mainTexture);
        Assert.Equal(VFMoviePlayer.STStarted, Status);
        Assert.InRange(VFPluginManager.VFMediaPlayerGetPosition(player.pMediaPlayer), 0, 5000);
    }

    [Fact]
    public void AnErrorGoesToThePluginAndAppPauseAndDestroyReachThePlayer()
    {
        BuildVideoScene(ScreenType.Plane2D);
        // Engine.Pause passes the application pause to the player, which pauses and then resumes
        // the native player.
        Engine.Pause(true);
        Assert.Equal(VFMoviePlayer.STPaused, Status);
        Engine.Pause(false);
        Assert.Equal(VFMoviePlayer.STStarted, Status);

        // A missing file makes the plugin report an error, which is logged with its what and extra
        // codes.
        string log = Logged(() => { player.ChangeMovie("/no/such/movie.mp4", 960, 640); Frames(3); });
        Assert.Contains("Playback cousres Error! what:1 Extra:-1004", log);
        Engine.Reset();
        // Reset destroys the scene, and destroying the player releases its native pointer.
        Assert.Equal(IntPtr.Zero, player.pMediaPlayer);
    }
}

public class OverlayTests : VideoSceneTest
{
    Vedio2D overlay;
    /// <summary>
    /// Each sprite is its own instance, so Assert.Same can tell which one a button shows.
    /// </summary>
    readonly Sprite play = new Sprite(), pause = new Sprite(), openUI = new Sprite(), closeUI = new Sprite(), touch = new Sprite(), gyro = new Sprite();

    static OpChoose ButtonOn(GameObject parent, string name) => ButtonWithImage(name, parent).gameObject.AddComponent<OpChoose>();

    /// <summary>
    /// Builds the video scene first, then the overlay with four OpChoose buttons and a Slider
    /// carrying ProgressEvent, all inactive until every field is set.
    /// </summary>
    void BuildOverlay()
    {
        BuildVideoScene(ScreenType.Plane2D);
        var go = Inactive("Overlay");
        overlay = go.AddComponent<Vedio2D>();
        overlay.ButtonExit = ButtonOn(go, "Exit");
        overlay.ButtonChangeShowModel = ButtonOn(go, "Mode");
        overlay.ButtonShowUI = ButtonOn(go, "ShowUI");
        overlay.ButtonPlay = ButtonOn(go, "Play");
        var bar = Inactive("Progressbar", go);
        overlay.Progressbar = bar.AddComponent<Slider>();
        bar.AddComponent<ProgressEvent>();
        bar.SetActive(true);
        (overlay.SpPlay, overlay.SpPause, overlay.SpOpenUI, overlay.SpCloseUI, overlay.SpTouch, overlay.SpGyro) = (play, pause, openUI, closeUI, touch, gyro);
        go.SetActive(true);
        Frames(1);
    }

    static Sprite SpriteOf(EventHandleControll button) => button.GetComponent<Button>().image.sprite;

    [Fact]
    public void ProgressBarFollowsPlaybackAndSeeksWhereItIsReleased()
    {
        BuildOverlay();
        Assert.NotNull(Camera.main.GetComponent<TouchTracking>());
        Thread.Sleep(100);
        // 62 frames are two poll periods; after 100 ms of play in a 60000 ms movie, the bar sits
        // just above 0.
        Frames(62);
        Assert.InRange(overlay.Progressbar.value, 0.001f, 0.1f);

        var bar = overlay.Progressbar.GetComponent<ProgressEvent>();
        // While the pointer is down, the bar stops following playback, so the dragged 0.25
        // survives a poll; releasing seeks to 0.25 × 60000 = 15000 and keeps playing.
        bar.OnPointerDown(null);
        overlay.Progressbar.value = 0.25f;
        Frames(31);
        Assert.Equal(0.25f, overlay.Progressbar.value);
        bar.OnPointerUp(null);
        Assert.Equal(15000, player.currentPosition);
        Assert.Equal(VFMoviePlayer.STStarted, Status);
    }

    [Fact]
    public void ButtonsToggleplayUiAndViewModeAndExitQuits()
    {
        BuildOverlay();
        overlay.ButtonPlay.OnPointerClick(null);
        // The play button shows the play sprite while paused and the pause sprite while playing.
        Assert.Equal((VFMoviePlayer.STPaused, play), (Status, SpriteOf(overlay.ButtonPlay)));
        overlay.ButtonPlay.OnPointerClick(null);
        Assert.Equal((VFMoviePlayer.STStarted, pause), (Status, SpriteOf(overlay.ButtonPlay)));

        // Hiding the UI deactivates the other controls and switches the toggle to the open sprite;
        // a second click brings them back.
        overlay.ButtonShowUI.OnPointerClick(null);
        Assert.False(overlay.ButtonExit.gameObject.activeSelf || overlay.ButtonChangeShowModel.gameObject.activeSelf
                     || overlay.Progressbar.gameObject.activeSelf || overlay.ButtonPlay.gameObject.activeSelf);
        Assert.Same(openUI, SpriteOf(overlay.ButtonShowUI));
        overlay.ButtonShowUI.OnPointerClick(null);
        Assert.True(overlay.ButtonExit.gameObject.activeSelf && overlay.ButtonPlay.gameObject.activeSelf);
        Assert.Same(closeUI, SpriteOf(overlay.ButtonShowUI));

        overlay.ButtonChangeShowModel.OnPointerClick(null);
        Frames(1);
        // The mode button swaps the main camera between gyro and touch tracking, which takes
        // effect on the next frame, and shows the sprite of the mode now active.
        Assert.Equal((true, false, gyro), (Camera.main.GetComponent<GyroTracking>() != null, Camera.main.GetComponent<TouchTracking>() != null, SpriteOf(overlay.ButtonChangeShowModel)));
        overlay.ButtonChangeShowModel.OnPointerClick(null);
        Frames(1);
        Assert.Equal((false, true, touch), (Camera.main.GetComponent<GyroTracking>() != null, Camera.main.GetComponent<TouchTracking>() != null, SpriteOf(overlay.ButtonChangeShowModel)));

        overlay.ButtonExit.OnPointerClick(null);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void PlayPathChangesTheMovie()
    {
        BuildOverlay();
        string other = TempFile("other.mp4", new byte[64]);
        overlay.SendMessage("PlayPath", other, SendMessageOptions.RequireReceiver);
        // PlayPath stores the path and replaces the movie texture at once; the plugin reports the
        // new width a few frames later.
        Assert.Equal(other, LastPlayVedio.LastPlay);
        Assert.Equal(4096, player.movie_texture.width);
        Assert.Same(player.movie_texture, screen.mat.mainTexture);
        Frames(3);
        Assert.Equal((VFMoviePlayer.STStarted, 4096), (Status, player.video_width));
    }
}
