using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the store icon for the running platform; any platform besides iOS uses the Android sprite.
/// </summary>
[RequireComponent(typeof(Image))]
public class UISwitchIconPlatform : MonoBehaviour
{
	public Sprite Android;
	public Sprite iOS;

	public float AdjustSizeAndroid = 1.0f;
	public float AdjustSizeiOS = 1.0f;

	private void Start()
	{
		Image image = GetComponent<Image>();

		if (Application.platform == RuntimePlatform.Android)
		{
			image.sprite = Android;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			image.sprite = iOS;
		}
		else
		{
			image.sprite = Android;
		}
		// Native size first so the scale below works from the sprite's own pixel size.
		image.SetNativeSize();

		float scaleForAdjust = 1.0f;

		// The iOS factor on iOS; any other platform uses the Android factor, as it uses the Android sprite.
		scaleForAdjust *= Application.platform == RuntimePlatform.IPhonePlayer ? AdjustSizeiOS : AdjustSizeAndroid;

		if (scaleForAdjust != 1.0f)
			GetComponent<RectTransform>().sizeDelta *= scaleForAdjust;
	}


}
