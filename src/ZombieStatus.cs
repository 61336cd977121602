/*
 * Data record for one zombie: lobby data, level, prefab, movement and attack values, and its
 * trait.
 */
using UnityEngine;

public class ZombieStatus
{
    public int ID;
    public ZombieLobbyData LobbyData;
    public int Level;

    public GameObject Prefab;
	public float MoveSpeed;
    public float AttackPower;
    public int AttackCount;
    public eTraitType TraitType;
    public float TraitFactor;
}
