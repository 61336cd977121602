/*
 * Holds one zombie upgrade row: icon, name, level and attack texts, a level-up button, and a trait
 * area with change and lock controls. LockTraitChange and UnlockTraitChange switch the trait lock
 * look by tinting the button images with colors taken from each button's own ColorBlock and
 * toggling TraitLockedMask.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFirmingZombieItem : MonoBehaviour
{
	public int ID { get; set; }
	public int NameID { get; set; }

	public Image Icon;
	public Text Name;
	public Text Level;
	public Text CurrentAttPower;
	public Text CurrentAttCount;
	public Button LevelUpBttn;
	public Text LevelUpGold;
	public Text LevelUpValue;//Multiple

	public GameObject MaxLevelMask;
	public bool IsMaxLevel { get; set; }

    public GameObject TraitObj;
    public Text TraitName;
    public Text TraitDiscript;
    public Button TraitChangeButton;
    public Text TraitLevelUpGem;
	public Button TraitLockButton;
	public Image TraitLockIcon;
	public GameObject TraitLockedMask;

	/// <summary>
	/// The lock button takes its pressed tint and the icon turns white. The change button takes its
	/// disabled tint, and the mask covers the trait area.
	/// </summary>
	public void LockTraitChange ()
	{
		TraitLockButton.image.color = TraitLockButton.colors.pressedColor;
		TraitLockIcon.color = Color.white;

		TraitChangeButton.image.color = TraitChangeButton.colors.disabledColor;

		TraitLockedMask.SetActive(true);
	}

	public void UnlockTraitChange ()
	{
		TraitLockButton.image.color = TraitLockButton.colors.disabledColor;
		// Multiplying a Color by 2 doubles every channel, alpha included, so a 0.4 grey becomes
		// 0.8. Only the lock button, icon and mask are changed here.
		TraitLockIcon.color = TraitLockButton.image.color * 2;

		TraitLockedMask.SetActive(false);
	}
}
