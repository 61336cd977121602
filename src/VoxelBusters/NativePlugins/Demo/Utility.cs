/*
 * Start asks Unity to write a screenshot named Screenshot.png, and GetScreenshotPath joins that
 * same name onto the persistent data folder.
 */
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour 
	{
		#region Unity methods
	
		private void Start ()
		{
			Application.CaptureScreenshot("Screenshot.png");
		}

		#endregion

		#region Static methods

		public static string GetScreenshotPath()
		{
			return Path.Combine(Application.persistentDataPath, "Screenshot.png");
		}

		#endregion
	}
}
