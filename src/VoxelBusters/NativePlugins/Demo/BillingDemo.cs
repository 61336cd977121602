/*
 * Declares the billing demo as an empty NPDisabledFeatureDemo subclass.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	using VoxelBusters.Utility;

	public class BillingDemo : NPDisabledFeatureDemo 
	{
	}
}
