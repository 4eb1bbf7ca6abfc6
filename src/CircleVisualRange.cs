/*
 * Builds and shows a filled disc mesh on this object's MeshFilter, destroying the previous mesh
 * whenever a range is drawn or cleared. The disc is a centre vertex surrounded by concentric
 * rings, where ring i holds 6(i+1) points. Triangles stitch each ring to the ring inside it, which
 * gives a hexagon-like tessellated circle.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleVisualRange : MonoBehaviour
{
    public int resolution = 4;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DrawRange(float r)
    {
        Destroy(GetComponent<MeshFilter>().mesh);
        GetComponent<MeshFilter>().mesh = GenerateCircle(r, 12);
    }

    public void ClearRange()
    {
        Destroy(GetComponent<MeshFilter>().mesh);
        GetComponent<MeshFilter>().mesh = null;
    }

    /// <summary>
    /// Maps ring c and position x to a vertex index. The centre is index 0 and the rings before c
    /// hold 3c(c+1) points. x wraps, so the last point of a ring links back to its first point, and
    /// ring -1 means the centre. Example: c=1, x=13 wraps to 1, giving 6+1+1=8.
    /// </summary>
    int GetPointIndex(int c, int x)
    {
        if (c < 0)
        {
            return 0;
        }
        x = x % ((c + 1) * 6);
        return 3 * c * (c + 1) + x + 1;
    }

    public Mesh GenerateCircle(float radius, int res)
    {
        // Spacing between rings, chosen so the outermost ring (i = res-1) lies exactly at radius.
        float l = radius / res;
        List<Vector3> verts = new List<Vector3>();
        verts.Add(new Vector3(0, 0, 0));
        List<int> inds = new List<int>();
        for (int i = 0; i < res; i++)
        {
            float a = Mathf.PI * 2 / ((i + 1) * 6);
            for (int j = 0; j < (i + 1) * 6; j++)
            {
                verts.Add(new Vector2(Mathf.Cos(a * j), Mathf.Sin(a * j)) * l * (i + 1));
            }
        }

        for (int i = 0; i < res; i++)
        {
            int x = 0, y = 0;
            while (x < (i + 1) * 6)
            {
                // At the six corner positions of a ring, a single triangle reaches to the inner
                // ring. Between corners, two triangles form a quad with an inner-ring edge, and y
                // advances along the inner ring.
                if (x % (i + 1) == 0)
                {
                    inds.Add(GetPointIndex(i, x));
                    inds.Add(GetPointIndex(i, x + 1));
                    inds.Add(GetPointIndex(i - 1, y));
                }
                else
                {
                    inds.Add(GetPointIndex(i - 1, y + 1));
                    inds.Add(GetPointIndex(i - 1, y));
                    inds.Add(GetPointIndex(i, x));

                    inds.Add(GetPointIndex(i, x));
                    inds.Add(GetPointIndex(i, x + 1));
                    inds.Add(GetPointIndex(i - 1, y + 1));

                    y++;
                }
                x++;
            }
        }
        Mesh mesh = new Mesh();
        mesh.SetVertices(verts);
        mesh.SetTriangles(inds, 0);
        mesh.RecalculateNormals();
        // Passing true frees the CPU-side copy, so the mesh can no longer be read or edited from
        // script.
        mesh.UploadMeshData(true);
        return mesh;
    }
}
