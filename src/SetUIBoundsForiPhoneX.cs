using UnityEngine;

/// <summary>
/// Keeps the UI out of the iPhone X cut-outs: on an iPhone taller than 2:1 it stretches this rect
/// over the screen minus the notch at the top and the home bar at the bottom. Elsewhere it leaves
/// the rect as it is.
/// </summary>
public class SetUIBoundsForiPhoneX : MonoBehaviour
{
	// In portrait the iPhone X loses 44 of its 812 points at the top and 34 at the bottom.
	private const float topCut = 44f / 812f;
	private const float bottomCut = 34f / 812f;

	void Awake()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if ((float)Screen.height / Screen.width < 2f)
			return;

		RectTransform bounds = transform as RectTransform;
		bounds.anchorMin = new Vector2(0f, bottomCut);
		bounds.anchorMax = new Vector2(1f, 1f - topCut);
		bounds.sizeDelta = Vector2.zero;
		bounds.anchoredPosition = Vector2.zero;
	}
}
