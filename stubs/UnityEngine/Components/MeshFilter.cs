// Stand-in for UnityEngine's MeshFilter (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [NonSerialized] Mesh ownMesh;

        // This filter's own mesh, made on first use.
        public Mesh mesh
        {
            get { return ownMesh ?? (ownMesh = new Mesh()); }
            set { ownMesh = value; }
        }
    }
}
