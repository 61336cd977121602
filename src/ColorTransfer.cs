using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines that blend text colours over time, one step a frame.
/// </summary>
public static class ColorTransfer
{
	/// <summary>
	/// Blends the text from its current colour to target over time seconds; it ends on target.
	/// </summary>
	public static IEnumerator TransfromColorLerp(float time, Text text, Color target)
	{
		return TransformColorLerpToList(time, new Text[] { text }, target);
	}

	/// <summary>
	/// Blends every text from its own current colour to the same target over time seconds.
	/// </summary>
	public static IEnumerator TransformColorLerpToList(float time, Text[] texts, Color target)
	{
		Color[] from = new Color[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			from[i] = texts[i].color;
		}

		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / time);
			for (int i = 0; i < texts.Length; i++)
			{
				SetColor(texts[i], Color.Lerp(from[i], target, t));
			}
			yield return null;
		}

		for (int i = 0; i < texts.Length; i++)
		{
			SetColor(texts[i], target);
		}
	}

	public static void SetColor(Text text, Color color)
	{
		text.color = color;
	}
}
