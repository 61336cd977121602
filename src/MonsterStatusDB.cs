/*
 * Holds one monster's name ID, HP, shield, rewards, library kill reward and prefab.
 */
using UnityEngine;

public class MonsterStatusDB
{
	public int NameID;
	public float MaxHP;
	public float MaxShield;
	public long Reward;
	public int GemReward;
	public GameObject Prefab;
	public long LibKillReward;
} // class MonsterStatusDB
