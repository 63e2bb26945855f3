/*
 * Builds materials and meshes for the distortion pass and supplies timewarp math. The Cardboard
 * path sets four global shader vectors before creating its material and pairs it with a centered
 * plane. The VF path takes its mesh from native distortion data.
 */
using UnityEngine;

public class VFDistortion {
    static public Material CardboardMaterial() {
        // VF Distort Geometry.
        Vector4 _Projection = new Vector4(0.6497724f, 0.6110879f, -0.454778f, -0.5f);
        Vector4 _Unprojection = new Vector4(0.77609f, 0.7418215f, -0.545223f, -0.5f);

        Vector4 _Undistortion = new Vector4(-0.4256167f, 0.2308514f);
        Vector4 _Distortion = new Vector4(0.441f, 0.156f);

        Shader.SetGlobalVector("_Projection", _Projection);
        Shader.SetGlobalVector("_Unprojection", _Unprojection);
        Shader.SetGlobalVector("_Undistortion", _Undistortion);
        Shader.SetGlobalVector("_Distortion",_Distortion);
        Material _Mat = new Material(Shader.Find("Cardboard/Radial Undistortion"));
        return _Mat;
    }

    static public Mesh CreateCardboardDistortMesh(int vecs = 1) {
        Mesh _mesh = VFMeshes.CreatePlane(vecs, vecs, 1f, 1f, VFMeshes.VFPlane.Orientation.Vertical,VFMeshes.VFPlane.AnchorPoint.Center);

        Vector2[] uvs = _mesh.uv;
        for (int i = 0; i < uvs.Length; i++) {
            // Shifts every U coordinate by 0.072; with vecs = 1 the four vertices get U of 0.072
            // or 1.072.
            uvs[i] = new Vector2(uvs[i].x+0.072f, uvs[i].y);
        }
        _mesh.uv = uvs;
        
        return _mesh;
    }

    static public Material VFMaterial() {
        Material mat = new Material(Shader.Find("Custom/VFDistortShader"));

        return mat;
    }
    static public Mesh CreateVFDistortMesh() {
        return VFMeshes.CreateVFPlane();
    }

    static public float QuternionLengthSq(Quaternion q) {
        return q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;

    }

    static public Matrix4x4 CalculateTimeWarpMatrix4X4(Quaternion inFrom, Quaternion inTo) {
        Quaternion from = inFrom;
        Quaternion to = inTo;
        // A unit quaternion has squared length 1; anything at or below 0.95 is treated as unusable
        // and replaced by the other input, or by identity when both fail.
        bool bfromValid = (QuternionLengthSq(from) > 0.95f);
        bool btoValid = (QuternionLengthSq(inTo) > 0.95f);
        if (!bfromValid) {
            if (btoValid) {
                from = to;
            } else {
                from = Quaternion.identity;
            }
        }
        if (!btoValid) {
            if (bfromValid) {
                to = from;
            } else {
                to = Quaternion.identity;
            }
        }
        Matrix4x4 m2 = Matrix4x4.TRS(Vector3.zero, to, Vector3.one);
        Matrix4x4 m1 = Matrix4x4.TRS(Vector3.zero, from, Vector3.one);
        // Equals m1.inverse * m2, so when from and to are equal the result is the identity matrix
        // and nothing is warped.
        Matrix4x4 m = (m2.inverse * m1).inverse;
        return m;
    }

    static public Matrix4x4 TanAngleMatrixFromFov(float fovDegrees) {
        // Unity's Matrix4x4 constructor takes columns; at 90 degrees tan(45°) = 1, giving 0.5 on
        // the first two diagonal entries, while the third column holds -0.5, -0.5, -1, -1.
        float tanhalffov = Mathf.Tan(fovDegrees*0.5f * Mathf.Deg2Rad);
        Matrix4x4 m = new Matrix4x4(
        new Vector4(0.5f / tanhalffov, 0.0f, 0.0f, 0.0f),
        new Vector4(0.0f, 0.5f / tanhalffov, 0.0f, 0.0f),
        new Vector4(-0.5f, -0.5f, -1.0f, -1.0f),
        new Vector4(0.0f, 0.0f, 0.0f, 0.0f)
        );

        return m;
    }
}
