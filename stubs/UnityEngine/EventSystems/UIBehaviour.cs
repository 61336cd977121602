// Stand-in for UnityEngine.EventSystems' UIBehaviour, the base of the UI components (engine stand-in; no Unity here).
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
