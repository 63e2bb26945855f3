/*
 * Remaps a mesh's UVs onto one half of a split video frame, chosen by the shared static vedioType
 * and by IsLeftEye.
 */
using UnityEngine;

public class UVChangeScript : MonoBehaviour
{
    public static UVSeparate vedioType;

    public bool IsLeftEye = false;

    public void SetUV()
    {
        Mesh m = gameObject.GetComponent<MeshFilter>().mesh;
        Vector2[] uv = m.uv;
        for (int i = 0; i < uv.Length; i++)
        {
            float offset = 0;
            if (IsLeftEye == false)
            { offset = 0.5f; }

            if (vedioType == UVSeparate.Vertical)
            {
                // For the right eye (offset 0.5), u = 0 maps to 0.5 and u = 1 maps to 1.0. The
                // left eye covers 0 to 0.5.
                uv[i].x = (uv[i].x - 0.5f) / 2 + 0.25f + offset;
            }
            else
            {
                uv[i].y = (uv[i].y - 0.5f) / 2 + 0.25f + offset;
            }
        }
        m.uv = uv;
        gameObject.GetComponent<MeshFilter>().mesh = m;
    }
}
