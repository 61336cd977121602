// Stand-in for UnityEngine.UI's ContentSizeFitter (engine stand-in; no Unity here; no size is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
