// Stand-in for UnityEngine's legacy Animation component (engine stand-in; no Unity here): no clips exist, so it only keeps its setting.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool playAutomatically { get; set; } = true;
    }
}
