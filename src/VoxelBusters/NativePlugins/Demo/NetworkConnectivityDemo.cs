/*
 * Demo component derived from NPDisabledFeatureDemo whose regions are all empty, adding nothing of
 * its own.
 */
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{	
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo
	{
		#region Properties
		#endregion

		#region Unity methods

		#endregion

		#region UI methods

		#endregion

		#region Static methods
		#endregion
	}
}
