/*
 * Inspector references for one achievement row: type, texts, progress gauge, claim button and
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour
{
	public eAchieveItem Type;
	public Text Name;
	public Text Discript;
	public Text ProcessCount;
	public Slider ProcessGauge;
	public Button GetButton;
	public Text Reward;
}
