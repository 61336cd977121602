using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab of the monster library: a row per monster of the tab's ID range in GameData.MonsterDic.
/// Every KillsPerReward kills of a monster earn its LibKillReward gold once;
/// UserProperty.LibMonKillRewardAcceptDic keeps the kills already paid for.
/// </summary>
public abstract class UILibraryMonsterTab : MonoBehaviour
{
	public Button TabBttn;
	public Transform ItemParent;

	Dictionary<int, UILibraryMonsterLine> lines = new Dictionary<int, UILibraryMonsterLine>();
	Broadcaster.MIC onGetRewardMIC = new Broadcaster.MIC();

	public Func<long, bool, bool, bool> ChangeGold { private get; set; }

	/// <summary>
	/// Said after each reward is paid.
	/// </summary>
	public Broadcaster OnGetReward { get { return onGetRewardMIC.Broadcaster; } }

	protected abstract UILibraryMonsterLine LinePrefab { get; }
	protected abstract int KillsPerReward { get; }
	protected abstract bool IsInTab(int monsterID);

	public IEnumerator Initialize()
	{
		foreach (int id in monsterIDs())
		{
			GameObject lineObj = Instantiate(LinePrefab.gameObject);
			lineObj.transform.SetParent(ItemParent);
			lineObj.transform.localScale = Vector3.one;
			lineObj.transform.localPosition = Vector3.zero;

			UILibraryMonsterLine line = lineObj.GetComponent<UILibraryMonsterLine>();
			int monsterID = id;
			line.Select.onClick.AddListener(() => getReward(monsterID));
			lines.Add(id, line);
			yield return null;
		}
	}

	public void RefreshUI()
	{
		App app = App.Instance;
		UserProperty up = app.UserProperty;

		foreach (var pair in lines)
		{
			int id = pair.Key;
			UILibraryMonsterLine line = pair.Value;
			long kills = up.MonsterKillCountDic[id];
			bool known = kills > 0;

			line.UnknownMask.SetActive(!known);
			line.NameText.gameObject.SetActive(known);
			line.NameText.text = app.Lang.Word(app.GameData.MonsterDic[id].NameID);
			line.KillCount.text = string.Format("{0:#,##0}", kills);
			line.RewardAmount.text = app.Lang.Gold(app.GameData.MonsterDic[id].LibKillReward);
			line.Select.interactable = rewardCount(id) > 0;
		}
	}

	/// <summary>
	/// Works from the saved counts alone, so it answers before Initialize too.
	/// </summary>
	protected bool isExistReward()
	{
		return monsterIDs().Any(id => rewardCount(id) > 0);
	}

	IEnumerable<int> monsterIDs()
	{
		return App.Instance.GameData.MonsterDic.Keys.Where(IsInTab).OrderBy(id => id);
	}

	long rewardCount(int id)
	{
		UserProperty up = App.Instance.UserProperty;
		return (up.MonsterKillCountDic[id] - up.LibMonKillRewardAcceptDic[id]) / KillsPerReward;
	}

	void getReward(int id)
	{
		if (rewardCount(id) <= 0)
		{
			return;
		}

		App.Instance.UserProperty.LibMonKillRewardAcceptDic[id] += KillsPerReward;
		ChangeGold(App.Instance.GameData.MonsterDic[id].LibKillReward, true, true);
		RefreshUI();
		onGetRewardMIC.Say();
	}
}
