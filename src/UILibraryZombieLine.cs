/*
 * Holds a row's five zombie cards and its set button. On screens taller than 1.8 times their
 * width, it lets the horizontal layout stretch its children across the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryZombieLine : MonoBehaviour
{
  public UILibraryZombieItem[] ZomItem = default(UILibraryZombieItem[]);
  public UILibraryZombieItem SetBttn = default(UILibraryZombieItem);

  private void Awake()
  {
    // For example, a 2400×1080 screen gives about 2.22, which passes the threshold.
    float ratio = (float)Screen.height / (float)Screen.width;
    if(ratio > 1.8f)
    {
      HorizontalLayoutGroup layout = GetComponent<HorizontalLayoutGroup>();
      layout.childControlWidth = true;
      layout.childForceExpandWidth = true;
    }
  }
}
