// Stand-in for UnityEngine's SpriteRenderer (engine stand-in; no Unity here).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
