/*
 * Holds the state a monster movement strategy shares: its owner and the play fence and center,
 * which CacheValues fills, plus current and target positions and an elapsed timer. Its three
 * abstract hooks follow that cache call.
 */
using UnityEngine;


public abstract class MonsterMovePattern
{
	protected float aah = 1.5f; // 움직일 수 있는 범위 (Available Area in Height)
	protected Monster owner;
	protected Vector4 fence;
	protected Vector2 centerPos;
	protected Vector2 targetPos;
	protected Vector2 currPos;
	protected float elapsedTime = 0f;
	
	
	protected MonsterMovePattern(){}
	
	
	public void CacheValues(Monster _mon)
	{
		owner = _mon;
		fence = CommonResources.PlayFence;
		centerPos = CommonResources.PlayCenter;
	}
	
	
	public abstract void EnterAction();
	public abstract void DoingAction();
	public abstract void ExitAction();
}
