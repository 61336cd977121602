/*
 * Ties a Text component's string and styling to the app language: Awake snapshots the inspector
 * style as a default, indexes per-language style sets, applies the current language, and
 * re-applies on each language change until OnDestroy unsubscribes. A string ID of -1 leaves the
 * text content alone and changes only style.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStringController : MonoBehaviour
{
	public int						StringID = -1;
	[SerializeField]
	public LangFontStyle[]	LanguageFontStyleSet;

	Text								selfText;
	RectTransform					selfTransform;
	CharStyleSet					defaultSet = new CharStyleSet();
	Dictionary<eLang, CharStyleSet>	styleSetDic = new Dictionary<eLang, CharStyleSet>();
	int								stringID;
	Action							canceler = () => { };


	/// <summary>
	/// Updates the text now, and later language changes use the new ID too; Awake must have run so
	/// selfText is set.
	/// </summary>
	public void ChangeStringID(int _stringID)
	{
		stringID = _stringID;

		if(stringID != -1)
			selfText.text = App.Instance.Lang.Word(stringID);
	}

	void Awake()
	{
		selfText = GetComponent<Text>();
		selfTransform = GetComponent<RectTransform>();
		defaultSet.Font= selfText.font;
		defaultSet.FontStyle = selfText.fontStyle;
		defaultSet.FontSize = selfText.fontSize;
		defaultSet.LineSpace = selfText.lineSpacing;
		defaultSet.FontColor = selfText.color;
		defaultSet.Align = selfText.alignment;
		defaultSet.BottomSpace = selfTransform.offsetMin.y;

		for (int i = 0; i < LanguageFontStyleSet.Length; i++)
			styleSetDic.Add(LanguageFontStyleSet[i].Language, LanguageFontStyleSet[i].StyleSet);

		App app = App.Instance;
		stringID = StringID;

		// Applied once at start in the app's current language, then again on every language change.
		setWordAndStyleSet(app, app.Lang.Current);


		canceler = app.OnChangeLang.Subscribe((lang) =>
		{
			setWordAndStyleSet(app, lang);
		});
	}

	void setWordAndStyleSet(App app, eLang lang)
	{
		if(stringID != -1)
			selfText.text = app.Lang.Word(stringID);

		if (styleSetDic.ContainsKey(lang))
		{
			CharStyleSet styleSet = styleSetDic[lang];
			// A null font, non-positive size, line space or bottom space, or transparent colour
			// keeps whatever the text has now, which may be another language's style; font style
			// and alignment are taken from the set in every case.
			if (styleSet.Font != null)							selfText.font			= styleSet.Font;
			selfText.fontStyle = styleSet.FontStyle;
			if (styleSet.FontSize > 0)							selfText.fontSize		= styleSet.FontSize;
			if (styleSet.LineSpace > 0.0f)						selfText.lineSpacing	= styleSet.LineSpace;
			if (styleSet.FontColor.a > 0.0f)					selfText.color			= styleSet.FontColor;
																selfText.alignment		= styleSet.Align;
			if (selfText.resizeTextForBestFit == true &&
				styleSet.FontSize > 0)
				selfText.resizeTextMaxSize = styleSet.FontSize;
			if (styleSet.BottomSpace > 0.0f)
			{
				Vector2 off = selfTransform.offsetMin;
				off.y = styleSet.BottomSpace;
				selfTransform.offsetMin = off;
			}
		}
		else
		{
			// A language with no set restores the Awake snapshot, including the bottom offset.
			selfText.font = defaultSet.Font;
			selfText.fontStyle = defaultSet.FontStyle;
			selfText.fontSize = defaultSet.FontSize;
			selfText.lineSpacing = defaultSet.LineSpace;
			selfText.color = defaultSet.FontColor;
			selfText.alignment = defaultSet.Align;
			Vector2 off = selfTransform.offsetMin;
			off.y = defaultSet.BottomSpace;
			selfTransform.offsetMin = off;
		}
	}

	void OnDestroy()
	{
		canceler();
	}
}

[System.Serializable]
public class LangFontStyle
{
	public eLang		Language;
	public CharStyleSet	StyleSet;
}
