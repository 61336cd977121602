// Stand-in for the VoxelBusters Native Plugins types that the plug-in's demo scripts name (the demos use nothing of them).
using UnityEngine;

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
    }
}

namespace VoxelBusters.Utility
{
    public sealed class GUIScrollView
    {
    }
}
