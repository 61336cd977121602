// Stand-in for UnityEngine's AnimatorStateInfo (engine stand-in; no Unity here): the game only receives it in StateMachineBehaviour's callbacks.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }
}
