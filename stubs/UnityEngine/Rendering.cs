// Stand-in for Unity's rendering types; nothing is drawn: sprites, renderers, materials, meshes, Gizmos and particle systems only hold their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        Material ownMaterial;

        /// <summary>
        /// Reading it gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != ownMaterial)
                {
                    ownMaterial = new Material { color = sharedMaterial.color, name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = ownMaterial;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>
    /// Vertices and triangles stay readable after UploadMeshData.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices = inVertices.ToArray();
        }

        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            // The submesh argument is ignored and the list replaces all triangles, whereas Unity's
            // SetTriangles sets only the given submesh.
            triangles = inTriangles.ToArray();
        }

        /// <summary>
        /// Empty in this stub, so no normals are computed; Unity's RecalculateNormals derives them
        /// from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
