/*
 * Holds a trait's per-level factor list and its pick chance.
 */
using System.Collections.Generic;

public class TraitDB
{
	public List<float> LevelFactor = new List<float>();
	public int PickChance;
}
