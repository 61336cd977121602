// Stand-in for UnityEngine's TextMesh (engine stand-in; no Unity here): world-space text state, nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
