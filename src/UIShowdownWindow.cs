/*
 * Builds one showdown list item per known monster from 2001 up to the highest known ID, reusing
 * BaseItem for the first and cloning it for the rest, then sets icons and re-translates item texts
 * on each language change until destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShowdownWindow : MonoBehaviour
{
	public Button	BackgroundBttn;
	public Text		TimeLeftTxt;
	public UIShowdownWindowItem BaseItem;

	const int		firstStageID = 101;

	public List<UIShowdownWindowItem>	Items{ get; set; }

	System.Action strChangeCanceler = () => { };
	
	public void InitShowdownItems()
	{
		App app = App.Instance;
		
		Transform itemParent	= BaseItem.transform.parent;
		int monsterKnownMaxID = app.UserProperty.GetKnownMaxMonsterID();

		Items = new List<UIShowdownWindowItem>();
		
		// With no known ID above 2000, BaseItem is not added and the loop below adds nothing, so
		// Items stays empty.
		if (monsterKnownMaxID > 2000) // 챌린지 시작 조건 충족해야함
		{
			BaseItem.StageName.text	= string.Format(app.Lang.Word((int)eWords.VerticalUnitName), app.Lang.Word(2001));
			BaseItem.LocationName.text = string.Format(app.Lang.Word((int)eWords.Country), app.Lang.Word((int)eWords.GoblinSquare));
			BaseItem.StartStageID = firstStageID;
			
			Items.Add(BaseItem);
		}

		for (int monsterID = 2002; monsterID < (monsterKnownMaxID + 1); monsterID++)
		{
			GameObject obj	= Instantiate(BaseItem.gameObject);
			obj.transform.SetParent(itemParent);
			obj.transform.localScale = Vector3.one;
			
			UIShowdownWindowItem item = obj.GetComponent<UIShowdownWindowItem>();
			// Monster 2003 gives offset 20, so StartStageID 121 and the location word GoblinSquare
			// + 20.
			int offset = (monsterID-2001) * 10;
			item.StartStageID	= firstStageID + offset;
			item.StageName.text	= string.Format(app.Lang.Word((int)eWords.VerticalUnitName), app.Lang.Word(monsterID));
			item.LocationName.text = string.Format(app.Lang.Word((int)eWords.Country), app.Lang.Word((int)eWords.GoblinSquare + offset));

			// Each clone moves to the front, so the highest monster is listed first.
			obj.transform.SetAsFirstSibling();
			Items.Add(item);
		}

		for (int i=0; i<Items.Count; i++)
		{
			Items[i].Icon.sprite = App.Instance.UIElements.GetIconShowdown(Items[i].StartStageID);
			Items[i].Icon.SetNativeSize();
		}

		strChangeCanceler = app.OnChangeLang.Subscribe((lang) =>
		{
			for (int i = 0; i < Items.Count; i++)
			{
				int startID = Items[i].StartStageID;
				// Item i was built for monster 2001 + i, so the index alone yields its monster and
				// location word.
				int offset = i * 10;
				int monsterID = 2001 + i;

				Items[i].StageName.text = string.Format(app.Lang.Word((int)eWords.VerticalUnitName), app.Lang.Word(monsterID));
				Items[i].LocationName.text = string.Format(app.Lang.Word((int)eWords.Country), app.Lang.Word((int)eWords.GoblinSquare + offset));
			}
		});
	}

	private void OnDestroy()
	{
		// Before InitShowdownItems runs, the canceler is an empty action, so calling it does
		// nothing.
		strChangeCanceler();
	}
}
