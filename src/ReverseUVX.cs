using UnityEngine;

public class ReverseUVX : MonoBehaviour    {
	// Use this for initialization
	void Awake () {
        // Flips u so the texture mirrors left to right; u 0.2 becomes 0.8.
        Mesh m = gameObject.GetComponent<MeshFilter>().mesh;
        Vector2[] uv = m.uv;
        for (int i = 0; i < uv.Length; i++)
        {
            uv[i].x = 1.0f - uv[i].x;
        }
        m.uv = uv;
        gameObject.GetComponent<MeshFilter>().mesh = m;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
