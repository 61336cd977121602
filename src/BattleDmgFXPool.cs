using UnityEngine;

/// <summary>
/// The battle's hit effects: a popped one plays and hides itself when it ends, then is back here.
/// </summary>
public class BattleDmgFXPool : PositionObjectPool<FXDeactiveSelf>
{
	public override FXDeactiveSelf PopBattleObj(Vector2 spawnPos)
	{
		FXDeactiveSelf fx = base.PopBattleObj(spawnPos);
		fx.Play();
		fx.OnFinishFX.SubscribeOnce(() => PushBattleObj(fx));
		return fx;
	}
}
