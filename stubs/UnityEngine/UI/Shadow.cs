// Stand-in for UnityEngine.UI's Shadow effect (engine stand-in; no Unity here; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
    }
}
