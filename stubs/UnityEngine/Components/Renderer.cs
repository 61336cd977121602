// Stand-in for UnityEngine's Renderer (engine stand-in; no Unity here): sorting and material state, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized] Material instanceMaterial;

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        // This renderer's own material, made on first use.
        public Material material
        {
            get { return instanceMaterial ?? (instanceMaterial = new Material()); }
            set { instanceMaterial = value; }
        }

        // World box of a unit quad under the transform's world scale.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0f));
            }
        }
    }
}
