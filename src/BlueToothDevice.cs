/*
 * Supplies device data from a Bluetooth link that Java methods on the current Unity activity
 * handle. InitDevice takes the activity and starts a coroutine that polls IsConnected once a
 * second until it returns true. Until then GetDevieceData returns 16 zero bytes, and after that it
 * returns the array from GetSourceData.
 */
using UnityEngine;
using System.Collections;

public class BlueToothDevice : IGetDevieData
{
    bool isDeviceConnect = false;//是否已经连接到蓝牙
    // 对蓝牙的操作实际上是交给VR plugin处理的
    // 蓝牙设备的JAVA对象
    AndroidJavaObject jo;

    protected override bool  InitDevice()
    {
        bool bInit = true;
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = up.GetStatic<AndroidJavaObject>("currentActivity");
        // 发送请求
        StartCoroutine(TryConnectDeviece());
        return bInit;
    }
    // 协程，每隔一段时间进行尝试，如果连接上了，结束协程

    IEnumerator TryConnectDeviece()
    {
        while (true)
        {
            isDeviceConnect = jo.Call<bool>("IsConnected");
            Debug.Log("Connect Try...");
            if (isDeviceConnect)
            {
                Debug.Log("Connect OK");
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    protected override bool  ShootdownDevice()
    {
        bool bInit=true;
        jo.Call("StopBlueTooth");
        return bInit;
    }

    protected override byte[] GetDevieceData()
    {
        byte[] data = new byte[16];
        if (isDeviceConnect)
        {
            // The result replaces the 16-byte buffer, so the array's length is whatever the Java
            // side returns.
            data = jo.Call<byte[]>("GetSourceData");  
        }
        return data;
    }
}
