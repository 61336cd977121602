/*
 * A UIScrollView holding a single UIFirmingZombieItem reference.
 */
using UnityEngine;

public class UIFirmingZombie : UIScrollView
{
	public UIFirmingZombieItem Item;
}
