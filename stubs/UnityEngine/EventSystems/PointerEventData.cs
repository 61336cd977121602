// Stand-in for UnityEngine.EventSystems' BaseEventData and PointerEventData (engine stand-in; no Unity here): the game only receives them in pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}
