using UnityEngine;

public class TestScript : MonoBehaviour
{
    public Picture2D Ctrllor;
	// Use this for initialization
	void Start ()
    {
        // Subscribed in Start, so Ctrllor must be assigned in the Inspector first.
        Ctrllor.OnLoadEnd += OnPicLoadEnd;
	}
    void OnPicLoadEnd()
    {
        // Sets the emission map, which only shows if the material's shader uses _EmissionMap.
        gameObject.GetComponent<Renderer>().material.SetTexture("_EmissionMap", Ctrllor.CurrentTex);
    }
	// Update is called once per frame
	void Update ()
    {
	
	}
}
