/*
 * Holds a stage level's speed and the monster IDs it uses.
 */
using System.Collections.Generic;

public class StageInfoLevelDB
{
	public float StageSpeed;
	public List<int> MonsterList;
} // class StageInfoLevelDB
