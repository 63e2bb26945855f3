using UnityEngine;

/// <summary>
/// Empty MonoBehaviour. Attaching it to a GameObject has no effect.
/// </summary>
public class PELRAVOManager : MonoBehaviour {
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
