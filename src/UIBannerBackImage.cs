/*
 * Shows a backdrop until an ad banner loads. If a banner is already loaded, it hides at once.
 * Otherwise it picks a random color-and-sprite pair, waits once for the banner-load event, then
 * fades back to the original color and hides.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIBannerBackImage : MonoBehaviour
{
	public Image BackColor;
	public Image BackImage;
	[SerializeField] public SpriteColorSet[] BackSet;

	System.Action canceler = delegate () { };

	void Awake()
	{
		if (App.Instance.ADs.IsBannerLoaded)
		{
			gameObject.SetActive(false);
			return;
		}

		int boardID = 0;
		// Random.value above 0.5 picks set 1, otherwise set 0, so BackSet needs at least two
		// entries.
		if (UnityEngine.Random.value > 0.5f) {
			boardID = 1;
		}
		var defaultColor = BackColor.color;
		BackColor.color = BackSet[boardID].Color;
		BackImage.sprite = BackSet[boardID].Sprite;

		canceler = App.Instance.ADs.OnLoadBanner.SubscribeOnce(()=>{
			// Reset before fading so that OnDestroy does not cancel a subscription that has
			// already fired.
			canceler = delegate { };
			StartCoroutine(fadeOut(defaultColor));
		});
	}

	IEnumerator fadeOut(Color defaultColor)
	{
		System.Func<Color, Color, bool> isSameColor = (c1, c2)=>{
			var c = c1 - c2;
			// Compares the signed difference of each RGB channel only; the loop checks alpha
			// separately.
			if (c.r <= 0.01f && c.g <= 0.01f && c.b <= 0.01f) {
				return true;
			}
			return false;
		};

		while (!isSameColor(BackColor.color, defaultColor) || BackImage.color.a > 0f) {
			yield return null;
			var tic = Time.deltaTime;
			// Each frame moves the color a deltaTime fraction toward the default and lowers sprite
			// alpha by deltaTime, so an opaque sprite fades in about one second.
			BackColor.color = Color.Lerp(BackColor.color, defaultColor, tic);
			var sprColor = BackImage.color;
			sprColor.a -= tic;
			BackImage.color = sprColor;
		}
		BackColor.color = defaultColor;
		this.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		this.StopAllCoroutines();
		canceler();
	}

	[System.Serializable]
	public class SpriteColorSet
	{
		public Sprite Sprite;
		public Color Color;
	}
}
