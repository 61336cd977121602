/*
 * Holds one battle upgrade row: its type, level and value labels, level-up button with cost and
 * value, and a max-level mask and flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFirmingBattleItem : MonoBehaviour
{
	public eBattleFirmType Itemtype;

	public Text Level;
	public Text ItemValue;
	public Button LevelUpBttn;
	public Text LevelUpCost;
	public Text LevelUpValue;

	public GameObject MaxLevelMask;

	public bool IsMaxLevel;
}
