/*
 * Checks camera control and geometry one piece at a time: touch drags and the gyro pose turning
 * the main camera, CameraRotate's orbit, the grid meshes VFMeshes builds, and VFDistortion's
 * distortion mesh, materials and matrices. Expected values are worked out by hand from the inputs
 * given.
 */
using System.Linq;
using UC_Glass.Distortion;
using UnityEngine;
using Xunit;

public class ViewTests : SceneTest
{
    [Fact]
    public void TouchDragTurnsYawOrPitchAlongItsDominantAxis()
    {
        var camera = MainCamera();
        camera.gameObject.AddComponent<TouchTracking>();
        // A drag of (20, 5) is mostly horizontal, so only yaw turns, by half a degree per pixel in
        // the opposite direction: 20 px gives -10°, which reads as 350.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(20, 5) } };
        Frames(1);
        Near(350, camera.transform.eulerAngles.y);
        Near(0, camera.transform.eulerAngles.x);
        // A drag of (3, 40) is mostly vertical: pitch turns 20° and yaw stays at 350.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(3, 40) } };
        Frames(1);
        Near(20, camera.transform.eulerAngles.x);
        Near(350, camera.transform.eulerAngles.y);
    }

    [Fact]
    public void GenerateQuaternionTurnsAboutTheNormalisedAxis()
    {
        // The axis (0,2,0) is normalised to (0,1,0), and a 90° turn gives (0, sin 45°, 0, cos
        // 45°), about 0.7071 each.
        var q = new GameObject("View").AddComponent<TouchTracking>().GenerateQuaternion(new Vector3(0, 2, 0), Mathf.Deg2Rad * 90);
        Near(0.7071f, q.y);
        Near(0.7071f, q.w);
        Near(0, q.x);
    }

    [Fact]
    public void GyroTrackingTurnsTheMainCameraByTheDevicePoseLessMinus90AboutX()
    {
        var camera = MainCamera();
        camera.gameObject.AddComponent<GyroTracking>();
        HeadTrackingAndroid.pose = Quaternion.Euler(0, 30, 0);
        Frames(1);
        // The camera took the pose during the frame, and no frame runs after this reset, so the
        // reset does not move the camera.
        HeadTrackingAndroid.pose = Quaternion.identity;
        Assert.True(HeadTrackingAndroid.initialized);
        // A 30° yaw turns forward to (0.5, 0, 0.866), and a 90° turn about X then carries its z
        // into -y, giving (0.5, -0.866, 0).
        Vector3 forward = camera.transform.rotation * new Vector3(0, 0, 1);
        Near(0.5f, forward.x);
        Near(-0.866f, forward.y);
        Near(0, forward.z);
    }

    [Fact]
    public void CameraRotateOrbitsTheOriginAt15DegreesASecond()
    {
        var go = new GameObject("Orbiter");
        go.transform.position = new Vector3(10, 0, 0);
        go.AddComponent<CameraRotate>();
        // 30 frames give 15°, which is one second of engine time: (10, 0, 0) turned 15° ends at
        // (10 cos 15°, 0, -10 sin 15°).
        Frames(30);
        Near(9.659f, go.transform.position.x);
        Near(-2.588f, go.transform.position.z);
        Near(15, go.transform.eulerAngles.y);
    }
}

public class MeshTests : SceneTest
{
    [Fact]
    public void CreatePlaneLaysAGridWithUvsAndIndices()
    {
        // Two width segments and one length segment give 3 × 2 vertices and 2 × 1 × 2 triangles
        // (12 indices), on a 4 by 2 plane centred on the origin.
        Mesh m = VFMeshes.CreatePlane(2, 1, 4f, 2f);
        Vector3[] v = m.vertices;
        Assert.Equal(6, v.Length);
        Assert.Equal(12, m.triangles.Length);
        Assert.Equal((-2f, -1f, 0f), (v[0].x, v[0].y, v[0].z));
        Assert.Equal((2f, 1f, 0f), (v[5].x, v[5].y, v[5].z));
        Assert.Equal((1f, 1f), (m.uv[5].x, m.uv[5].y));
        // Vertices run in rows of three, so the first quad uses vertices 0, 1, 3 and 4.
        Assert.Equal(new[] { 0, 3, 1, 3, 4, 1 }, m.triangles.Take(6));
    }

    [Fact]
    public void AnchorHorizontalAndTwoSidedPlane()
    {
        var plane = new VFMeshes.VFPlane
        {
            widthSegments = 1, lengthSegments = 1, twoSided = true,
            anchor = VFMeshes.VFPlane.AnchorPoint.TopLeft, orientation = VFMeshes.VFPlane.Orientation.Horizontal
        };
        Mesh m = plane.Create();
        // Horizontal orientation lays the plane in y = 0, and the top-left anchor puts it in x
        // 0..1 and z -1..0.
        Assert.All(m.vertices, p => Assert.Equal(0, p.y));
        Assert.Equal((0f, 1f), (m.vertices.Min(p => p.x), m.vertices.Max(p => p.x)));
        Assert.Equal((-1f, 0f), (m.vertices.Min(p => p.z), m.vertices.Max(p => p.z)));
        // Two-sided repeats the triangles with the winding reversed, so the back side faces the
        // other way.
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 0, 1, 2, 2, 1, 3 }, m.triangles);
    }

    [Fact]
    public void CardboardDistortMeshShiftsUAndItsMaterialSetsTheGlobals()
    {
        Mesh m = VFDistortion.CreateCardboardDistortMesh();
        Near(0.072f, m.uv.Min(uv => uv.x));
        // The u range keeps its width of 1 but is shifted by 0.072.
        Near(1.072f, m.uv.Max(uv => uv.x));
        // Creating the cardboard material sets the _Distortion and _Projection globals, so they
        // are read only after it.
        Assert.Equal("Cardboard/Radial Undistortion", VFDistortion.CardboardMaterial().shader.name);
        Vector4 distortion = Shader.GetGlobalVector("_Distortion");
        Assert.Equal((0.441f, 0.156f), (distortion.x, distortion.y));
        Assert.Equal(-0.5f, Shader.GetGlobalVector("_Projection").w);
        Assert.Equal("Custom/VFDistortShader", VFDistortion.VFMaterial().shader.name);
    }

    [Fact]
    public void TimeWarpMatrixIsFromInverseTimesToAndInvalidQuaternionsFallBack()
    {
        Quaternion from = Quaternion.Euler(0, 30, 0), to = Quaternion.Euler(10, 0, 0);
        Vector3 p = new Vector3(1, 2, 3);
        Vector3 expected = Quaternion.Inverse(from) * (to * p);
        Vector3 warped = VFDistortion.CalculateTimeWarpMatrix4X4(from, to).MultiplyPoint(p);
        Near(expected.x, warped.x);
        Near(expected.y, warped.y);
        Near(expected.z, warped.z);

        // A quaternion of length 0.5 is not a unit rotation; with it on either side, the matrix
        // falls back to identity.
        var invalid = new Quaternion(0, 0, 0, 0.5f);
        foreach (var m in new[] { VFDistortion.CalculateTimeWarpMatrix4X4(invalid, to), VFDistortion.CalculateTimeWarpMatrix4X4(from, invalid),
                                  VFDistortion.CalculateTimeWarpMatrix4X4(invalid, invalid) })
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    Near(i == j ? 1 : 0, m[i, j]);
    }

    [Fact]
    public void TanAngleMatrixScalesTangentsIntoTextureSpace()
    {
        // For 90° the half-angle tangent is 1, so the point (1, 0, -1) maps to x = 0.5 + 0.5 = 1
        // over w = 1: tangents in -1..1 become 0..1, and the -1 in the w row divides by -z.
        Matrix4x4 m = VFDistortion.TanAngleMatrixFromFov(90);
        Near(0.5f, m[0, 0]);
        Near(0.5f, m[1, 1]);
        Assert.Equal((-0.5f, -0.5f, -1f, -1f), (m[0, 2], m[1, 2], m[2, 2], m[3, 2]));
        Assert.Equal(0, m[3, 3]);
    }
}
