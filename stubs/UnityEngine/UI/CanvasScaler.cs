// Stand-in for UnityEngine.UI's CanvasScaler (engine stand-in; no Unity here; nothing is scaled).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
