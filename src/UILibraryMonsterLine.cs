using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One monster's row in the monster library: name, kill count, and the gold its next kill reward
/// pays when Select is pressed. UnknownMask covers a monster not yet killed.
/// </summary>
public class UILibraryMonsterLine : MonoBehaviour
{
	public Button Select;
	public Text NameText;
	public Text KillCount;
	public Text RewardAmount;
	public GameObject UnknownMask;
}
