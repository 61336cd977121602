/*
 * Demo component holding inspector-set web view inputs: a URL, multi-line HTML, a script, an
 * evaluation string and a list of URL schemes.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins.Demo
{
	public class WebViewDemo : NPDisabledFeatureDemo
	{
		#region Properties

		[SerializeField]
		private string		m_url			= null;
		[SerializeField]
		[Multiline (6)]
		private string		m_HTMLString	= null;
		[SerializeField]
		private string		m_javaScript	= null;
		[SerializeField]
		private string		m_evalString	= null;
		/// <summary>
		/// Three default schemes, which values saved in the inspector replace.
		/// </summary>
		[SerializeField]
		private string[]	m_schemeList	= new string[]
		{
			"unity",
			"mailto",
			"tel"
		};

		#endregion
	}
}
