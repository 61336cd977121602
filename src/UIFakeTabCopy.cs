/*
 * Each time it is enabled, copies the color and sprite from OriginalImage to TargetImage, and the
 * text, font and size from OriginalText to TargetText. Changes made to the originals afterwards
 * are not followed until the next enable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIFakeTabCopy : MonoBehaviour
{
	public Image OriginalImage, TargetImage;
	public Text OriginalText;
	public Text TargetText;

	void OnEnable()
	{
		TargetImage.color = OriginalImage.color;
		TargetImage.sprite = OriginalImage.sprite;
		TargetText.text = OriginalText.text;
		TargetText.font = OriginalText.font;
		TargetText.fontSize = OriginalText.fontSize;
	}
}
