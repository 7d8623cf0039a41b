/*
 * Builds flat range meshes on demand: a filled fan, a rectangle and a ring sector. Each one is a
 * child object with a MeshFilter and MeshRenderer, placed under a new parent at vecPos. The fan
 * and the sector are made by rotating the child about Y from an identity pose and sampling points
 * along its forward axis. Only after that is the child yawed to centre the arc on BeginDir.y.
 * Every draw method returns the child, not the parent, and one shared instance is reached through
 * a lazily created static accessor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class CSDrawShowRange  
{
    /// <summary>
    /// 创建扇形实例
    /// </summary>
    static CSDrawShowRange ms_DrawShowRange;

    public CSDrawShowRange()
   {
   }
    /// <summary>
    /// Creates the shared instance on first read and returns that same instance afterwards; the
    /// public constructor still allows separate instances.
    /// </summary>
    public static CSDrawShowRange f_DrawShowRange
    {
        get {
            if (ms_DrawShowRange == null)
            {
                ms_DrawShowRange = new CSDrawShowRange();
            }
        
            return ms_DrawShowRange; 
        }
    }
    /// <summary>
    /// Fan mesh: vertex 0 is the centre and the rest lie on the arc at radius raidus, one every 5
    /// degrees from 0, plus a final point at exactly angle. Example: angle 62 gives floor(12.4)=12,
    /// so 14 vertices at 0,5,…,55 and 62 degrees, and 12 triangles from (0,1,2) to (0,12,13). An
    /// angle below 5 leaves two vertices and no triangles.
    /// </summary>
    public GameObject DrawCircle(Vector3 vecPos, Vector3 BeginDir, Material material, float raidus, float angle)
    {
        GameObject ret = new GameObject();
        GameObject obj = new GameObject();

        ret.transform.position = vecPos;
        obj.name = "mCircle";

        obj.transform.SetParent(ret.transform);
        MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
        MeshRenderer meshRener = obj.AddComponent<MeshRenderer>();
        meshRener.material = material;

        int angleDis = 5;
        Mesh mesh = new Mesh();
        // 计算出要划分多少个三角
        int pointCount = (int)Math.Floor(angle / angleDis); pointCount += 2; Vector3[] vectors = new Vector3[pointCount];
        // The child sits at the world origin with no rotation here, because a new object keeps its
        // world position when parented. So the world positions sampled below equal the mesh's
        // local coordinates.
        Vector3 oldPos = obj.transform.position;
        // 中心点坐标
        vectors[0] = obj.transform.position;
        for (int i = 1; i < pointCount; i++)
        {
            // The pose is reset on each pass because Rotate is cumulative; without the reset the
            // step angles would add up across iterations.
            obj.transform.position = oldPos;
            obj.transform.rotation = Quaternion.Euler(Vector3.zero);
            // 除了最后一个点，其他点养旋转
            if (i != pointCount - 1)
            {
                obj.transform.Rotate(new Vector3(0, angleDis * (i - 1), 0));
                Vector3 BeginPos = obj.transform.position + obj.transform.forward * raidus;
                vectors[i] = BeginPos;
            }
            else
            {
                // The last point uses the exact angle rather than the next 5-degree step, so the
                // fan ends at its true edge even when angle is not a multiple of 5.
                obj.transform.Rotate(new Vector3(0, angle, 0));
                Vector3 BeginPos = obj.transform.position + obj.transform.forward * raidus;
                vectors[i] = BeginPos;
            }  
        }
        // 分配三角形索引 ；三个点算一个三角形
        int triangleCount = (int)Math.Floor(angle / angleDis);
        int[] triangles = new int[triangleCount * 3];
        for (int i = 0; i < triangleCount; i++)
        {
            // 第一个点为中心点
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = i + 2;
        }
        obj.transform.position = oldPos;
        // Yaws the finished fan to span BeginDir.y ± angle/2. For example, BeginDir.y 90 and angle
        // 60 give a local yaw of 60, covering 60 to 120 degrees; only the Y component of BeginDir
        // is used.
        obj.transform.localEulerAngles = new Vector3(0, BeginDir.y - angle / 2, 0);
        mesh.vertices = vectors;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
        // A zero local offset puts the mesh centre on the parent, that is, at vecPos.
        obj.transform.localPosition = Vector3.zero;
        return obj;
        
    }

    /// <summary>
    /// Quad of width Wide along local X and length fLength along local Z, centred on vecPos; all
    /// three BeginDir components become the local rotation, whereas the fan and sector use only Y.
    /// </summary>
    public GameObject DrawRectangle(Vector3 vecPos,Vector3 BeginDir,Material material,float fLength,float Wide)
    {
        GameObject ret = new GameObject();
        GameObject obj = new GameObject();

        ret.transform.position = vecPos;
        obj.name = "Rectangle";

        obj.transform.SetParent(ret.transform);

        MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
        MeshRenderer meshRener = obj.AddComponent<MeshRenderer>();
        meshRener.material = material;
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[]
        { 
            new Vector3(-Wide / 2, 0, -fLength / 2),
            new Vector3(Wide / 2, 0, -fLength / 2),
            new Vector3(-Wide / 2, 0, fLength / 2),
            new Vector3(Wide / 2, 0, fLength / 2)
        };
        mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
        meshFilter.mesh = mesh;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = BeginDir;

        return obj;
    }
    //创建一个扇形
    public GameObject DrawSector(Vector3 vecPos, Vector3 BeginDir, Material material, float raidusMax, float raidusMin, float angle)
    {
        // Ring-sector mesh between raidusMin and raidusMax: each angular step stores an inner
        // vertex at index 2i and an outer one at 2i+1. Example: angle 62 gives pointCount 13
        // (steps at 0,5,…,55 and 62 degrees), 26 vertices and 24 triangles.
        GameObject ret = new GameObject();
        GameObject obj = new GameObject();

        ret.transform.position = vecPos;
        obj.name = "Sector";

        obj.transform.SetParent(ret.transform);

        MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
        MeshRenderer meshRener = obj.AddComponent<MeshRenderer>();
        meshRener.material = material;

        int angleDis = 5;
        Mesh mesh = new Mesh();
        // 计算出要划分多少个三角
        int pointCount = (int)Math.Floor(angle / angleDis); pointCount++; Vector3[] vectors = new Vector3[pointCount * 2];
        Vector3 oldPos = obj.transform.position;

        vectors[0] = obj.transform.position;
        for (int i = 0; i < pointCount; i++)
        {
            obj.transform.position = oldPos;
            obj.transform.rotation = Quaternion.Euler(Vector3.zero);
            // 除了最后一个点，其他点养旋转
            if (i != pointCount -1)
            {
                // The step angle is 5*i with i starting at 0; the fan starts its loop at 1 and
                // uses 5*(i-1), so both put the first arc point at 0 degrees.
                obj.transform.Rotate(new Vector3(0, angleDis * (i), 0));
                Vector3 BeginPos = obj.transform.position + obj.transform.forward * raidusMin;
                vectors[i * 2] = BeginPos;
                Vector3 EndPos = obj.transform.position + obj.transform.forward * raidusMax;
                vectors[i * 2 + 1] = EndPos;
            }
            else
            {
                
                obj.transform.Rotate(new Vector3(0, angle, 0));
                Vector3 BeginPos = obj.transform.position + obj.transform.forward * raidusMin;
                vectors[i * 2] = BeginPos;
                Vector3 EndPos = obj.transform.position + obj.transform.forward * raidusMax;
                vectors[i * 2 + 1] = EndPos;
            }
        }
        // 分配三角形索引 ；三个点算一个三角形
        int triangleCount = pointCount * 2 - 2;
        int[] triangles = new int[triangleCount * 3];
        for (int i = 0; i < triangleCount; i++)
        {
            // Triangle i uses strip vertices i, i+1 and i+2. On odd i the first two are swapped so
            // neighbouring triangles keep the same winding: i=0 is (0,1,2) and i=1 is (2,1,3).
            if (i%2==0)
            {
                triangles[i * 3] = i;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
            else
            {
                triangles[i * 3] = i + 1;
                triangles[i * 3 + 1] = i;
                triangles[i * 3 + 2] = i + 2;
            }
        }
        obj.transform.position = oldPos;
        obj.transform.rotation = Quaternion.Euler(BeginDir);
        // Centres the arc on BeginDir.y the same way DrawCircle does.
        obj.transform.localEulerAngles = new Vector3(0, BeginDir.y - angle / 2, 0);
        mesh.vertices = vectors;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }
}
