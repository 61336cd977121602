/*
 * Holds one production upgrade row: type, title, level, value and description texts, level-up
 * button with cost and value, max-level mask and flag, and DMDeuppgradableMask.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIFirmingProductItem : MonoBehaviour
{
	public eProductFirmType Itemtype;

	public Text Title;
	public Text Level;
	public Text ItemValue;
	public Text ItemValueSub;
	public Text Discript;
	public Button LevelUpBttn;
	public Text LevelUpCost;
	public Text LevelUpValue;

	public GameObject MaxLevelMask;
	public bool IsMaxLevel;
	public GameObject DMDeuppgradableMask;
}
