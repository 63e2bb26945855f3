/*
 * Checks that Picture2D loads the image named by the LastPlay preference, hands it to a
 * TestScript's material and installs the view tracking that matches its view kind. It also checks
 * that MessagePoster turns "kind$value" messages into saved preferences, a PlayPath message or a
 * level load. PictureScene activates the picture before the quad, so the TestScript starts up with
 * a picture that already exists.
 */
using System;
using UnityEngine;
using Xunit;

public class PictureTests : SceneTest
{
    static Picture2D PictureScene(ViewKind kind, out TestScript shown)
    {
        MainCamera();
        var go = Inactive("Picture");
        var picture = go.AddComponent<Picture2D>();
        picture.viewKindPic = kind;
        go.SetActive(true);
        var quad = Inactive("Quad");
        quad.AddComponent<MeshRenderer>();
        shown = quad.AddComponent<TestScript>();
        shown.Ctrllor = picture;
        quad.SetActive(true);
        return picture;
    }

    [Fact]
    public void LastPlayPictureLoadsIntoCurrentTexAndTheTestScriptsEmissionMap()
    {
        // The stored path is read when the picture starts, so it has to be set before the scene is
        // built.
        PlayerPrefs.SetString("LastPlay", TempFile("picture.png", Convert.FromBase64String(PngBase64)));
        var picture = PictureScene(ViewKind.Finger, out var shown);
        int loadEnds = 0;
        picture.OnLoadEnd += () => loadEnds++;
        Frames(2);
        // Two frames are enough for the load to finish: the test expects a 3 by 2 texture and a
        // single OnLoadEnd.
        Assert.Equal((3, 2), (picture.CurrentTex.width, picture.CurrentTex.height));
        Assert.Equal(1, loadEnds);
        Assert.Same(picture.CurrentTex, shown.GetComponent<Renderer>().material.GetTexture("_EmissionMap"));
        Assert.NotNull(Camera.main.GetComponent<TouchTracking>());
    }

    [Fact]
    public void HeadTrackingInstallsGyroAndALoadWhileOneRunsIsIgnored()
    {
        PlayerPrefs.SetString("LastPlay", TempFile("picture.png", Convert.FromBase64String(PngBase64)));
        var picture = PictureScene(ViewKind.HeadTracking, out _);
        Frames(1);
        Assert.NotNull(Camera.main.GetComponent<GyroTracking>());
        // One frame after activation the load is still running, so the first PlayPath arrives
        // while it is busy and is dropped, and the texture stays 3 wide.
        Assert.True(picture.IsPictureLoading);
        picture.SendMessage("PlayPath", "/no/such/picture.png", SendMessageOptions.RequireReceiver);
        Frames(1);
        Assert.Equal(3, picture.CurrentTex.width);
        picture.SendMessage("PlayPath", "/no/such/picture.png", SendMessageOptions.RequireReceiver);
        Frames(1);
        // Once the picture is idle, the same missing path is accepted and leaves a texture 8 wide.
        Assert.Equal(8, picture.CurrentTex.width);
    }
}

public class MessagePosterTests : SceneTest
{
    class PathReceiver : MonoBehaviour
    {
        public string path;
        void PlayPath(string url) => path = url;
    }

    [Fact]
    public void MessagesSaveLastPlayStoreBluetoothAndLoadTheSceneKeepingThePoster()
    {
        var go = Inactive("Poster");
        var poster = go.AddComponent<MessagePoster>();
        var receiver = go.AddComponent<PathReceiver>();
        // The part before "$" picks the action: 2 stores the path as LastPlay and sends it to
        // PlayPath on the same object, 3 stores an int under BlueToothPara, and 1 loads a level by
        // name.
        poster.strScene = "2$/sdcard/movie.mp4";
        go.SetActive(true);
        var sceneObject = new GameObject("Scene object");
        Frames(1);
        Assert.Equal("/sdcard/movie.mp4", PlayerPrefs.GetString("LastPlay"));
        Assert.Equal("/sdcard/movie.mp4", receiver.path);

        poster.OnReceiveMessage("3$7");
        Assert.Equal(7, PlayerPrefs.GetInt("BlueToothPara"));
        poster.OnReceiveMessage("1$touch");
        Frames(1);
        Assert.Equal(2, Application.loadedLevel);
        // Unity's overloaded bool is false for destroyed objects, so this shows the poster
        // survived the level load while the other scene object did not.
        Assert.True(poster);
        Assert.False(sceneObject);
    }

    [Theory]
    [InlineData(false, "360", 1)]
    [InlineData(false, "shuangmu", 3)]
    [InlineData(false, "PictureVR", -1)]
    [InlineData(true, "PictureVR", 1)]
    [InlineData(true, "PictureTouch", 2)]
    [InlineData(true, "PictureHeadTracking", 3)]
    [InlineData(true, "360Video", 4)]
    [InlineData(true, "TouchVideo", 5)]
    public void SceneNamesMapToLevels(bool picturePoster, string scene, int level)
    {
        var go = new GameObject("Poster");
        MessagePoster poster = picturePoster ? go.AddComponent<PictureMessagePoster>() : go.AddComponent<MessagePoster>();
        poster.OnReceiveMessage("1$" + scene);
        // The two poster classes map names to different level numbers; a name the class does not
        // know leaves -1.
        Assert.Equal(level, Application.levelRequested);
    }

    [Fact]
    public void NullMessageLogsAnErrorAndEscapeQuitsOnlyOnAndroid()
    {
        new GameObject("Poster").AddComponent<MessagePoster>();
        // With no strScene set, the first frame logs the null message.
        Assert.Contains("message null exception", Logged(() => Frames(1)));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.False(Application.quitRequested);
        Application.platform = RuntimePlatform.Android;
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
        Assert.True(Application.quitRequested);
    }
}
