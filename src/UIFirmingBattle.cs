/*
 * A UIScrollView that also holds the battle upgrade rows.
 */
using UnityEngine;

public class UIFirmingBattle : UIScrollView
{
	public UIFirmingBattleItem[] Item; 
}
