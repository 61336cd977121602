/*
 * Holds references to the parts of one library card, which is used both for zombie cards and for
 * set buttons. The write-only Level and RemainCount setters turn numbers into display text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryZombieItem : MonoBehaviour
{
  public Button Select = default(Button);
  public Text BottomText = default(Text);
  public RectTransform ZombieParent = default(RectTransform);
  public GameObject UnknownMask = default(GameObject);
  public GameObject ZombieObj = default(GameObject);
  public GameObject CandyAbleObj = default(GameObject);
  public Text CandyAmount = default(Text);
  public Text Discript = default(Text);
  public Text NameText = default(Text);
  public Text GetText = default(Text);
  public Text RemainRewardCount = default(Text);

  public int Level { set { BottomText.text = "Lv." + value; } }
  /// <summary>
  /// Zero hides the counter. Any other value shows as "x" plus the value, so 3 becomes "x3".
  /// </summary>
  public int RemainCount { set { if(value == 0) RemainRewardCount.gameObject.SetActive(false);
      else { RemainRewardCount.text = "x" + value; RemainRewardCount.gameObject.SetActive(true); } } }
}
