/*
 * Generates plane meshes in two ways. VFPlane.Create builds a regular grid from its public
 * settings, shifted by an anchor and with optional back faces, and CreatePlane fills those
 * settings in one call. CreateVFPlane instead asks the native plugin for a distortion buffer
 * description, copies its vertex and index arrays into managed memory and unpacks them into a
 * Unity mesh.
 */
using UnityEngine;
using System.Linq;
using System;

public class VFMeshes{
    public static int eyeCount = 1;
    public class VFPlane {
        public enum Orientation { Horizontal, Vertical }
        public enum AnchorPoint { TopLeft, TopHalf,TopRight,RightHalf,BottomRight,BottomHalf,BottomLeft,LeftHalf,Center}
        public bool twoSided;
        public int widthSegments=32;
        public int lengthSegments = 32;
        public float width= 1f;
        public float length=1f;
        public Orientation orientation=Orientation.Vertical;
        public AnchorPoint anchor = AnchorPoint.Center;

        public Mesh Create() {
            Vector2 anchorOffset;
            // The offset is subtracted from each vertex, moving the named point of the plane to
            // the origin; for TopLeft with width 1 and length 1 the offset is (-0.5, 0.5), so x
            // spans 0 to 1 and the second axis spans -1 to 0.
            switch(anchor) {
                case AnchorPoint.TopLeft:
                    anchorOffset = new Vector2(-width/2, length/2);
                    break;
                case AnchorPoint.TopHalf:
                    anchorOffset = new Vector2(0, length / 2);
                    break;
                case AnchorPoint.TopRight:
                    anchorOffset = new Vector2(width / 2, length / 2);
                    break;
                case AnchorPoint.RightHalf:
                    anchorOffset = new Vector2(width / 2, 0);
                    break;
                case AnchorPoint.BottomRight:
                    anchorOffset = new Vector2(width / 2, -length / 2);
                    break;
                case AnchorPoint.BottomHalf:
                    anchorOffset = new Vector2(0, -length / 2);
                    break;
                case AnchorPoint.BottomLeft:
                    anchorOffset = new Vector2(-width / 2, -length / 2);
                    break;
                case AnchorPoint.LeftHalf:
                    anchorOffset = new Vector2(-width / 2, 0);
                    break;
                default:
                    anchorOffset = Vector2.zero;
                    break;
            }

            Mesh mesh = new Mesh();

            // Points exceed segments by one on each axis; the default 32 by 32 grid has 33 × 33 =
            // 1089 vertices and 32 × 32 × 6 = 6144 triangle indices, doubled when two-sided.
            int widthPointCount = widthSegments + 1;
            int lengthPointCount = lengthSegments + 1;
            int triangleIndexCount = widthSegments * lengthSegments * 6;

            if (twoSided) {
                triangleIndexCount *= 2;
            }

            int pointsCount = widthPointCount * lengthPointCount;
            Vector3[] points = new Vector3[pointsCount];
            Vector2[] uvs = new Vector2[pointsCount];
            int[] tris = new int[triangleIndexCount];
            Vector4[] tangents = new Vector4[pointsCount];
            Vector4 tangent = new Vector4(1f, 0, 0, -1f);
            int index = 0;
            float uvFactorX = 1.0f / widthSegments;
            float uvFactorY = 1.0f / lengthSegments;
            float scaleX = width / widthSegments;
            float scaleZ = length / lengthSegments;
            // Vertices are laid out row by row, so vertex (x, z) lands at index z *
            // widthPointCount + x, which the triangle loop below relies on.
            for (float z = 0; z < lengthPointCount; z++) {
                for (float x = 0; x < widthPointCount; x++) {
                    // Horizontal lays the grid in the XZ plane at y = 0; Vertical lays it in the
                    // XY plane at z = 0.
                    if (orientation==Orientation.Horizontal) {
                        points[index] = new Vector3(x * scaleX - width / 2f- anchorOffset.x, 0f, z * scaleZ - length / 2f- anchorOffset.y);
                    } else {
                        points[index] = new Vector3(x * scaleX - width / 2f- anchorOffset.x, z * scaleZ - length / 2f- anchorOffset.y, 0f);
                    }
                    tangents[index] = tangent;
                    uvs[index++] = new Vector2(x * uvFactorX, z * uvFactorY);
                }
            }
            index = 0;
            for (int z = 0; z < lengthSegments; z++) {
                for (int x = 0; x < widthSegments; x++) {
                    // Each cell is split into two triangles using its four corners in rows z and z
                    // + 1.
                    tris[index] = (z * widthPointCount) + x;
                    tris[index + 1] = ((z + 1) * widthPointCount) + x;
                    tris[index + 2] = (z * widthPointCount) + x + 1;
                    tris[index + 3] = ((z + 1) * widthPointCount) + x;
                    tris[index + 4] = ((z + 1) * widthPointCount) + x + 1;
                    tris[index + 5] = (z * widthPointCount) + x + 1;
                    index += 6;
                }
                // Back faces reuse the same corners with the winding reversed, written right after
                // that row's front faces rather than after the whole grid.
                if (twoSided) {
                    for (int x = 0; x < widthSegments; x++) {
                        tris[index] = (z * widthPointCount) + x;
                        tris[index + 1] = (z * widthPointCount) + x + 1;
                        tris[index + 2] = ((z + 1) * widthPointCount) + x;
                        tris[index + 3] = ((z + 1) * widthPointCount) + x;
                        tris[index + 4] = (z * widthPointCount) + x + 1;
                        tris[index + 5] = ((z + 1) * widthPointCount) + x + 1;
                        index += 6;
                    }
                }
            }
            mesh.vertices = points;
            mesh.uv = uvs;
            mesh.triangles = tris;
            mesh.tangents = tangents;
            // Normals come from the triangles, so this has to follow the triangle assignment.
            mesh.RecalculateNormals();
            Debug.Log("Mesh Create: vertices "+ mesh.vertices.Length);
            return mesh;
        }
    }

    /// <summary>
    /// Copies the arguments onto a new VFPlane and builds it; xcount and ycount are segment counts,
    /// so 1, 1 gives a single quad of four vertices.
    /// </summary>
    static public Mesh CreatePlane(int xcount, int ycount, float w=1f,float h=1f, VFMeshes.VFPlane.Orientation o= VFMeshes.VFPlane.Orientation.Vertical, VFPlane.AnchorPoint ap= VFPlane.AnchorPoint.Center,bool bTwoSided=false) {
        VFMeshes.VFPlane plane = new VFMeshes.VFPlane();
        plane.widthSegments = xcount;
        plane.lengthSegments = ycount;
        plane.anchor = ap;
        plane.orientation = o;
        plane.width = w;
        plane.length = h;
        plane.twoSided = bTwoSided;
        return plane.Create();
    }

    // vf custom
    static public Mesh CreateVFPlane() {
        VFPluginManager.VFMeshDesc vfDesc = new VFPluginManager.VFMeshDesc();
        // The native call fills vfDesc with pointers and counts; the two Get calls then copy those
        // native arrays into managed ones.
        VFPluginManager.GetDistortionBufferDesc(ref vfDesc);
        
        float[] vertbuffer = vfDesc.GetVertBuffer();
        int[] indexbuffer = vfDesc.GetIndexBuffer();
        Mesh mesh = new Mesh();

        Vector3[] pos = new Vector3[vfDesc.vertcount];
        Vector3[] normals= new Vector3[vfDesc.vertcount];
        Vector2[] uvs = new Vector2[vfDesc.vertcount];
        Vector2[] uv2 = new Vector2[vfDesc.vertcount];
        Vector4[] tangents = new Vector4[vfDesc.vertcount];

        for (int i = 0; i < vfDesc.vertcount; i++) {
            // Vertices are read with a fixed stride of ten floats: position xy, normal xy, uv,
            // tangent xy, second uv; z and the tangent's zw are set to zero.
            int index = i * 10;
            pos[i] = new Vector3(vertbuffer[index + 0], vertbuffer[index + 1], 0);
            normals[i] = new Vector3(vertbuffer[index + 2], vertbuffer[index + 3], 0);
            uvs[i] = new Vector2(vertbuffer[index + 4], vertbuffer[index + 5]);
            tangents[i] = new Vector4(vertbuffer[index + 6], vertbuffer[index + 7], 0,0);
            uv2[i] = new Vector2(vertbuffer[index + 8], vertbuffer[index + 9]);
        }
        mesh.vertices = pos;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.uv2 = uv2;
        // Reversing the whole index array reverses triangle order and the vertex order inside each
        // triangle, flipping the winding: [0,1,2, 2,1,3] becomes [3,1,2, 2,1,0].
        mesh.triangles = indexbuffer.Reverse().ToArray();
        mesh.tangents = tangents;
        mesh.UploadMeshData(false);
        Debug.Break();
        return mesh;
    }
}
