/*
 * Drives the showdown button from a close time kept in the user's cool time dictionary: closed
 * with a countdown before the open window, open with a remaining-time countdown inside it, and
 * closed after it. ShowdownButtonInitialize must run first, since SetTime reads the cached App
 * field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShowdownButton : MonoBehaviour
{
	public Button	Button;
	public Text		TimeLeftTxt;
	public GameObject	ClosedMask;
	public Text		NextTimeTxt;
	public UIShowdownWindow Window;

	private App		App;

	public DateTime CloseTime
	{
		get	{ return App.Instance.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose]; }
		set	{ App.Instance.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = value; }	
	}

	public DateTime OpenTime
	{
		get { return CloseTime - App.Instance.GameData.ShowdownOpenDuration; }
	}

	public void ShowdownButtonInitialize()
	{
		App = App.Instance;
		SetTime();
	}

	public void SetTime()
	{
		int openLeft = (int)(OpenTime - App.CurrentTime).TotalSeconds;
		if (openLeft > 0)
		{
			ClosedMask.SetActive(true);
			NextTimeTxt.text = App.Lang.TimeSecToHHMMSS(openLeft);
			return;
		}
		
		int left = (int)(CloseTime - App.CurrentTime).TotalSeconds;
		if (left > 0)
		{
			var logs = App.UserProperty.ShowdownClearDateDic;
			int knownMaxMonsterId = App.UserProperty.GetKnownMaxMonsterID();
			bool isChanlenged = true;
			foreach (var log in logs)
			{
				// Any unlocked stage whose last clear predates this window keeps the button open;
				// an empty clear log closes it.
				if (isEnableShowdown(log.Key, knownMaxMonsterId) == true && log.Value < OpenTime)
				{
					isChanlenged = false;
					break;
				}
			}
			if (isChanlenged == true)
			{
				CloseTime = App.CurrentTime + App.GameData.ShowdownCoolTime;
				ClosedMask.SetActive(true);
			}
			else
			{
				ClosedMask.SetActive(false);
				TimeLeftTxt.text = App.Lang.TimeSecToHHMMSS(left);
				Window.TimeLeftTxt.text = TimeLeftTxt.text;
			}
			return;
		}
		
		while (CloseTime < App.CurrentTime) CloseTime += App.GameData.ShowdownCoolTime;
		ClosedMask.SetActive(true);
	}

	bool isEnableShowdown(int stageID, int knownMaxID)
	{
		// Stage IDs step by ten per monster: stage 101 gives 2001, 111 gives 2002, 125 gives 2003.
		int monsterID = (stageID - 101) / 10 + 2001;
		if (monsterID <= knownMaxID)
			return true;

		return false;
	}
}
