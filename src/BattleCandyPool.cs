using UnityEngine;

/// <summary>
/// The battle's candies: a popped one bounces, flies to the candy counter and comes back here.
/// </summary>
public class BattleCandyPool : PositionObjectPool<UICandy>
{
	public override UICandy PopBattleObj(Vector2 spawnPos)
	{
		UICandy candy = base.PopBattleObj(spawnPos);
		candy.OnFinish = PushBattleObj;
		candy.StartBounce();
		return candy;
	}
}
