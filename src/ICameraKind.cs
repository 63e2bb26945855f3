/*
 * Base for camera-control components; it runs the subclass's Init from Awake.
 */
using UnityEngine;

// 相机的方向
public abstract class ICameraKind : MonoBehaviour
{
    protected virtual void Awake()
    {
        Init();    
    }
    protected abstract void Init();
}
