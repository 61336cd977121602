/*
 * Copies a preset color onto a target Image when ChangeColor is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIApplyColor : MonoBehaviour
{
	public Image Target;
	public Color ApplyColor;

	public void ChangeColor()
	{
		Target.color = ApplyColor;
	}
}
