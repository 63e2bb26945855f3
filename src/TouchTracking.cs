/*
 * Turns one-finger drags into yaw and pitch of this object, globe-style. Its own angle totals are
 * seeded from the starting orientation. It also offers a helper that builds an axis-angle
 * quaternion.
 */
using UnityEngine;

// 根据手指进行地球仪形式的视角旋转
public class TouchTracking : ICameraKind
{
    // 旋转角度
    private float RotX;
    private float RotY;
    // 旋转速度
    public float RotSpeed = 0.5f;

    protected override void Init()
    {
        RotX = transform.eulerAngles.x;
        RotY = transform.eulerAngles.y;
    }
    // 手指触碰后改变rot
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch1 = Input.GetTouch(0);
            if (touch1.phase == TouchPhase.Moved)
            {
                Vector2 curtouchPos = Input.GetTouch(0).deltaPosition;
                // Only the dominant drag axis counts: a delta of (10, 3) with RotSpeed 0.5 lowers
                // RotY by 5 and leaves RotX unchanged.
                if (Mathf.Abs(curtouchPos.x) > Mathf.Abs(curtouchPos.y))
                {
                    RotY -= curtouchPos.x * RotSpeed;
                }
                else
                {
                    RotX += curtouchPos.y * RotSpeed;
                }
                transform.eulerAngles = new Vector3(RotX, RotY, 0);
            }
        }
    }
    // 为了把代码改成C#的，在原先的项目中拷贝了如下四元数代码

    public Quaternion GenerateQuaternion(Vector3 dir, float angle)
    {
        // The angle is in radians, since Mathf.Cos and Mathf.Sin take radians; the axis is
        // normalized before it is scaled by sin(angle/2).
        float cosRad = Mathf.Cos(angle / 2);
        float sinRad = Mathf.Sin(angle / 2);
        dir.Normalize();
        dir *= sinRad;
        return new Quaternion(dir.x, dir.y, dir.z, cosRad);
    }
}
