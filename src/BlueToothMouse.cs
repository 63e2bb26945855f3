using UnityEngine;

/// <summary>
/// Empty component; holds no state and does nothing.
/// </summary>
public class BlueToothMouse : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
