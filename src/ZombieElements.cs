using System;
using UnityEngine;

/// <summary>
/// Asset holding each zombie's prefab and icon by zombie ID, assigned in the inspector.
/// </summary>
[Serializable]
public class ZombieElements : ScriptableObject
{
	[SerializeField]
	private ZombiePartsSet[] partsSet;

	/// <summary>
	/// The first entry with this ID wins; null when none matches.
	/// </summary>
	public Zombie GetPrefab(int id)
	{
		ZombiePartsSet set = find(id);
		return set == null ? null : set.Prefab;
	}

	/// <summary>
	/// Icon shown in the research list; null when no entry has this ID.
	/// </summary>
	public Sprite GetIcon(int id)
	{
		ZombiePartsSet set = find(id);
		return set == null ? null : set.Icon;
	}

	ZombiePartsSet find(int id)
	{
		foreach (ZombiePartsSet set in this.partsSet)
		{
			if (set.ID == id)
			{
				return set;
			}
		}
		return null;
	}

	[Serializable]
	public class ZombiePartsSet
	{
		public int ID;
		public Zombie Prefab;
		public Sprite Icon;
	}
}
