using UnityEngine;

public class TestThumbnaailUtils : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
       gameObject.GetComponent<Renderer>().material.mainTexture = ExternFunction.GetMediaThumbnailUtils("/sdcard/test.mp4");
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
