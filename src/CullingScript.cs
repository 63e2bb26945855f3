/*
 * Tints the object's material white when no camera can see it and blue when it becomes visible,
 * and logs each change.
 */
using UnityEngine;

public class CullingScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
    private void Update()
    {
    }

    void OnBecameInvisible()
    {
        this.gameObject.GetComponent<Renderer>().material.color = Color.white;
        Debug.Log("On Invisible");
    }
    void OnBecameVisible()
    {
        this.gameObject.GetComponent<Renderer>().material.color = Color.blue;
        Debug.Log("On visible");
    }
}
