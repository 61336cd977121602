/*
 * Demo component whose inspector-set fields hold a direct video file link, two video IDs and an
 * HTML player asset; it declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class MediaLibraryDemo : NPDisabledFeatureDemo
	{
		#region Properties

		[SerializeField]
		[Header ("Video Section")]
		[Tooltip("This needs to be direct link to the video file. ex: http://www.google.com/video.mp4")]
		private string 		m_videoURL			= null;
		[SerializeField]
		private string		m_youtubeVideoID	= null;
		[SerializeField]
		private TextAsset 	m_vimeoPlayerHTML 	= null;
		[SerializeField]
		private string 		m_vimeoVideoID 		= null;

		/// <summary>
		/// Not serialized, so every instance starts true and the inspector never shows it.
		/// </summary>
		private bool		m_canEditImages		= true;

		#endregion
	}
}
