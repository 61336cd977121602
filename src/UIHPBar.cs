/*
 * Draws a health gauge by rebuilding a single quad in the gauge mesh, with the quad's right edge
 * tracking Value. Awake builds the quad, raises sorting orders so the gauge draws above its
 * sibling renderers, then sets Value to 1; each later Value write moves the two right-hand
 * vertices and reassigns the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHPBar : MonoBehaviour
{
    public MeshFilter GaugeMesh;

    float ratio;
    float maxWidth = 0;

    private MeshRenderer meshRenderer;
    private MeshRenderer[] renderers;

    Mesh mesh;
    List<Vector3> vertex = new List<Vector3>();
    List<int> tri = new List<int>();

    public float Value
    {
        get
        {
            return ratio;
        }
        set
        {
            ratio = value;
            // Only values above 1 are clamped; a negative value goes through to setGauge.
            if (ratio > 1.0f)
                ratio = 1.0f;

            setGauge(ratio);
        }
    }

    public Color GaugeColor
    {
        get
        {
            // Renderer.material gives this renderer its own material instance, so color changes
            // affect only this bar.
            return meshRenderer.material.color;
        }

        set
        {
            meshRenderer.material.color = value;
        }
    }

    void Awake()
    {
        mesh = GaugeMesh.mesh;
        meshRenderer = GaugeMesh.GetComponent<MeshRenderer>();

        renderers = GetComponentsInChildren<MeshRenderer>();

        float xPos = 0;
        float yPos = this.GaugeMesh.transform.localPosition.y;
        float zPos = this.GaugeMesh.transform.localPosition.z - 0.01f;
        // Full width is twice the gauge's local x offset, e.g. a local x of -0.5 gives 1.
        maxWidth = Mathf.Abs(GaugeMesh.transform.localPosition.x) * 2;

        float halfHeight = 0.0563625f;

        // Vertices: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left; the two triangles
        // below rely on this order.
        vertex.Add(new Vector3(xPos, yPos + halfHeight, zPos));
        vertex.Add(new Vector3(xPos + maxWidth, yPos + halfHeight, zPos));
        vertex.Add(new Vector3(xPos + maxWidth, yPos - halfHeight, zPos));
        vertex.Add(new Vector3(xPos, yPos - halfHeight, zPos));

        tri.Add(0); tri.Add(1); tri.Add(3);
        tri.Add(1); tri.Add(2); tri.Add(3);

        mesh.Clear();
        mesh.vertices = vertex.ToArray();
        mesh.triangles = tri.ToArray();
        mesh.RecalculateNormals();

        for (int i = 0; i < renderers.Length; i++)
        {
            // Every child renderer moves up one order and the gauge one more, keeping it above the
            // others.
            renderers[i].sortingOrder = renderers[i].sortingOrder + 1;
            if (renderers[i] == meshRenderer)
            {
                renderers[i].sortingOrder = renderers[i].sortingOrder + 1;
            }
        }

        Value = 1.0f;
    }

    private void setGauge(float _ratio)
    {
        // Example: maxWidth 1 and ratio 0.3 put vertices 1 and 2 at x = 0.3 while 0 and 3 stay at
        // 0.
        float newWidth = _ratio * maxWidth;

        newGaugePos(1, newWidth);
        newGaugePos(2, newWidth);

        mesh.Clear();
        mesh.vertices = vertex.ToArray();
        mesh.triangles = tri.ToArray();
        mesh.RecalculateNormals();
    }

    private void newGaugePos(int i, float xPos)
    {
        Vector3 newPos = vertex[i];
        newPos.x = xPos;
        vertex[i] = newPos;
    }
}
