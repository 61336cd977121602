using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The controls the tutorial points at, in the scene. Each Link pairs a real control (Origin) with
/// a look-alike dummy (Dummy, with its button Target) that the tutorial shows above its dim panel,
/// so only the dummy can be pressed.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public Link NewbieButton;
	public Link NewbieButtonDummy;
	public Link NewZombiePopup;
	public Link ResearchButton;
	public Link SelectStageButton;
	public Link LevelUpButton;
	public Link ResearchBackButton;
	public Link Stage1Button;
	public Link GameExit;
	public Link ProductTab;
	public Link AccountLvUpWindow;
	public Link DispatchButton;
	public Link DispatchSlider;
	public Link DispatchSendButton;
	public Link DispatchSelectZombie;

	[Serializable]
	public class Link
	{
		public Button Origin;
		public RectTransform Dummy;
		public Button Target;

		/// <summary>
		/// Moves the hidden dummy under parent (the tutorial canvas). A press on it asks onPress,
		/// and only a true answer is passed on to Origin; with no onPress the dummy only marks the
		/// place.
		/// </summary>
		public void PrepareDummy(Transform parent, Func<bool> onPress)
		{
			Dummy.SetParent(parent, true);
			Dummy.gameObject.SetActive(false);

			Target.onClick.RemoveAllListeners();
			Target.onClick.AddListener(() =>
			{
				if (onPress != null && onPress())
				{
					Origin.onClick.Invoke();
				}
			});
		}

		/// <summary>
		/// Shows the dummy over Origin and returns its world position.
		/// </summary>
		public Vector2 ShowDummy()
		{
			Dummy.position = Origin.transform.position;
			Dummy.gameObject.SetActive(true);
			return Dummy.position;
		}

		/// <summary>
		/// As ShowDummy, and gives the dummy Origin's size first.
		/// </summary>
		public Vector2 ShowDummyWithSize()
		{
			Dummy.sizeDelta = Origin.GetComponent<RectTransform>().sizeDelta;
			return ShowDummy();
		}

		public void ClearDummy()
		{
			Target.onClick.RemoveAllListeners();
			Dummy.gameObject.SetActive(false);
		}
	}
}
