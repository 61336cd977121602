// Stand-in for UnityEngine.Rendering's SortingGroup (engine stand-in; no Unity here): sorting state only.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }
    }
}
