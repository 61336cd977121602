// Stand-in for UnityEngine's Mesh (engine stand-in; no Unity here): keeps vertices and triangles, nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        int[] triangleArray = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                foreach (int index in value)
                {
                    if (index < 0 || index >= vertexArray.Length)
                    {
                        Debug.LogError("Failed setting triangles: some indices reference out of bounds vertices.");
                        return;
                    }
                }
                triangleArray = (int[])value.Clone();
            }
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            triangleArray = new int[0];
        }

        // Normals are not kept: nothing here reads them.
        public void RecalculateNormals()
        {
        }
    }
}
