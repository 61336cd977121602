/*
 * Scroll view that holds an array of achievement row views.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievement : UIScrollView
{
	public UIAchievementItem[] Item;
}
