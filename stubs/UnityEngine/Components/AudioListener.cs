// Stand-in for UnityEngine's AudioListener (engine stand-in; no Unity here): audio is silent, so it only marks the listener.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
