/*
 * Maps a scene name to a build index and loads that level asynchronously; a name outside the five
 * listed loads nothing. Start passes strScene, a base-class field, to OnReceiveMessage.
 */
using UnityEngine;

public class PictureMessagePoster : MessagePoster {

	// Use this for initialization
	void Start () {
        OnReceiveMessage(strScene);
	}

    protected override void ChangeScene(string scene)
    {
        Debug.Log("OnChangeScene"+scene);
        if ("PictureVR" == scene)
        {
            Application.LoadLevelAsync(1);
        }
        if ("PictureTouch" == scene)
        {
            Application.LoadLevelAsync(2);
        }
        if ("PictureHeadTracking" == scene)
        {
            Application.LoadLevelAsync(3);
        }
        if ("360Video" == scene)
        {
            Application.LoadLevelAsync(4);
        }
        if ("TouchVideo" == scene)
        {
            Application.LoadLevelAsync(5);
        }
    }
}
