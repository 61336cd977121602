/*
 * Serializable bundle of font, style, size, spacing, color and alignment for text.
 */
using System;
using UnityEngine;

[Serializable]
public struct CharStyleSet {
	public Font Font;
	public FontStyle FontStyle;
	public int FontSize;
	public float LineSpace;
	public Color FontColor;
	public TextAnchor  Align;
	public float BottomSpace;
}
