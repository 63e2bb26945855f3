using UnityEngine;

public class CameraRotate : MonoBehaviour {

    
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Orbits the world origin about the vertical axis at 15 degrees per second.
        transform.RotateAround(Vector3.zero, Vector3.up, 15 * Time.deltaTime);
    }
}
