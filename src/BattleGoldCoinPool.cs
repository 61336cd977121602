using UnityEngine;

/// <summary>
/// The battle's gold coins: a popped one bounces, flies to the gold counter and comes back here.
/// </summary>
public class BattleGoldCoinPool : PositionObjectPool<UIGoldCoin>
{
	public override UIGoldCoin PopBattleObj(Vector2 spawnPos)
	{
		UIGoldCoin coin = base.PopBattleObj(spawnPos);
		coin.OnFinish = PushBattleObj;
		coin.StartBounce();
		return coin;
	}
}
