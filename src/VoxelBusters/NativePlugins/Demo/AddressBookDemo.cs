/*
 * Declares the address book demo on top of NPDisabledFeatureDemo, with layout values, a 50-contact
 * limit and slots for contacts, pictures and a scroll view.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	using VoxelBusters.Utility;

	public class AddressBookDemo : NPDisabledFeatureDemo 
	{
		#region Properties

		private float 			m_eachRowHeight			= 150f;

		private float			m_eachColumnWidth;

		private int				m_maxContactsToRender	= 50;

		private AddressBookContact[]				m_contactsInfo;

		private Texture[]							m_contactPictures;

		private GUIScrollView						m_contactsScrollView;

		#endregion
	}
}
