// Stand-in for UnityEngine.EventSystems' EventSystem (engine stand-in; no Unity here; pointer events come from the host).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }
}
