// The start: plays a movie the way the headset app does, on the stand-in engine. It builds the video
// scene from the project's scripts, hands over the path as the launcher does, runs about three
// seconds of frames and prints what the scripts logged and what the scene shows.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

if (args.Length < 1 || args.Length > 2)
{
    Console.WriteLine("usage: dotnet run --project example -- <movie file or http URL> [ScreenType, default Plane2D]");
    return 2;
}
string path = args[0].Contains("://") ? args[0] : Path.GetFullPath(args[0]);
var screenType = Enum.Parse<VFMovieScreen.ScreenType>(args.Length > 1 ? args[1] : "Plane2D");

// The launcher's message "2$<path>" is saved as LastPlay, where the video scene reads it.
new GameObject("Launcher").AddComponent<MessagePoster>().strScene = "2$" + path;
Engine.RunFrame();

// The main camera rig with one eye camera for each eye's layer.
var rig = Inactive("Main Camera", null);
rig.tag = "MainCamera";
var sync = rig.AddComponent<VFSyncCamera2>();
sync.eyes[0] = EyeCamera("LeftEye", VFConfig.LeftOnlyLayer);
sync.eyes[1] = EyeCamera("RightEye", VFConfig.RightOnlyLayer);
rig.SetActive(true);

var screenObject = Inactive("Screen", null);
var player = screenObject.AddComponent<VALSATIAMoviePlayer>();
var screen = screenObject.AddComponent<VFMovieScreen>();
var controller = screenObject.AddComponent<VALSATIAMediaControllor>();
controller.screen = screen;
controller.ScreenType = screenType;
controller.LogoTexture = new Texture2D(2, 2);
screenObject.SetActive(true);

// The overlay: buttons, the progress bar and the message poster.
var overlay = Inactive("Overlay", null);
var video = overlay.AddComponent<Vedio2D>();
video.ButtonExit = ButtonOn("Exit");
video.ButtonChangeShowModel = ButtonOn("Mode");
video.ButtonShowUI = ButtonOn("ShowUI");
video.ButtonPlay = ButtonOn("Play");
var bar = Inactive("Progressbar", overlay);
video.Progressbar = bar.AddComponent<Slider>();
bar.AddComponent<ProgressEvent>();
bar.SetActive(true);
overlay.AddComponent<MessagePoster>().strScene = string.Empty;
overlay.SetActive(true);

for (int frame = 0; frame < 90; frame++)
{
    Engine.RunFrame();
    Thread.Sleep(33);
}

Console.WriteLine();
Console.WriteLine("== after " + Time.frameCount + " frames ==");
foreach (var eye in new[] { screen.lgo, screen.rgo })
    Console.WriteLine("screen object " + (eye ? eye.name + " on layer " + eye.layer : "none"));
Console.WriteLine("screen scale " + screen.transform.localScale);
var texture = screen.mat.mainTexture;
Console.WriteLine("movie texture " + texture.width + "x" + texture.height);
Console.WriteLine("player status " + player.mediaplayer_status + " (started is " + VFMoviePlayer.STStarted + "), video " + player.video_width + "x" + player.video_height);
Console.WriteLine("position " + player.currentPosition + " of " + player.duration + " ms");
Console.WriteLine("progress bar " + video.Progressbar.value);
Console.WriteLine("distortion meshes drawn last frame " + Graphics.drawn.Count);

Engine.Pause(true);
Engine.Reset();
return 0;

static GameObject Inactive(string name, GameObject parent)
{
    var go = new GameObject(name);
    go.SetActive(false);
    if (parent != null) go.transform.parent = parent.transform;
    return go;
}

static Camera EyeCamera(string name, int eyeLayer)
{
    var camera = new GameObject(name).AddComponent<Camera>();
    camera.cullingMask = (1 << 25) | (1 << eyeLayer);
    return camera;
}

static OpChoose ButtonOn(string name)
{
    var go = new GameObject(name);
    go.AddComponent<Button>().image = go.AddComponent<Image>();
    return go.AddComponent<OpChoose>();
}
