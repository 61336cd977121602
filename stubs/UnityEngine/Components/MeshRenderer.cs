// Stand-in for UnityEngine's MeshRenderer (engine stand-in; no Unity here).
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }
}
