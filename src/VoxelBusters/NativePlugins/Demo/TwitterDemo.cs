/*
 * Holds inspector-editable share content, an image plus message and URL text with defaults, and
 * declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins.Demo 
{
	public class TwitterDemo : NPDisabledFeatureDemo
	{
		#region Properties
	
		[SerializeField]
		private Texture2D	m_shareImage		= null;
		[SerializeField]
		private string		m_shareMessage		= "this is what I wanted to share";
		[SerializeField]
		private string		m_shareURL			= "http://www.voxelbusters.com";
		#endregion
	}
}
