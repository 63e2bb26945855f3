/*
 * Each frame, sets the main camera's local rotation to the head-tracking quaternion, premultiplied
 * by the inverse of a fixed −90° rotation about X.
 */
using UnityEngine;
using UC_Glass.Distortion;

public class GyroTracking : ICameraKind
{
    Quaternion initialRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
    protected override void Init()
    {
        HeadTrackingAndroid.Initialize();
    }
    void Update()
    {
        Quaternion deviceRotQuaternion =
         HeadTrackingAndroid.GetQuaternionUpdate();

        Quaternion appRotation = Quaternion.Inverse(initialRotation) * deviceRotQuaternion;

        Camera.main.transform.localRotation = appRotation;
    }
}
