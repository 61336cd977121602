// Stand-in for the VoxelBusters Native Plugins types that the plug-in's demo scripts name (the demos use nothing of them).
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins
{
    public sealed class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    // The base of the demos of features that are turned off in this build.
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
        // Shows, on the demo's object, that its feature is turned off.
        void Start()
        {
            string feature = GetType().Name.Replace("Demo", string.Empty);
            var message = new GameObject("DisabledFeatureMessage").AddComponent<Text>();
            message.transform.SetParent(transform, false);
            message.text = feature + " is disabled in this build. Enable it in the Native Plugins settings to try this demo.";
        }
    }
}

namespace VoxelBusters.Utility
{
    public sealed class GUIScrollView
    {
    }
}
