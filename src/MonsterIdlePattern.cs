/*
 * Base for idle behaviours. CacheValues binds the owning monster and zeroes the shared elapsedTime
 * timer, which subclasses advance each frame.
 */
using UnityEngine;

//アイドルパターンの基底クラス
public abstract class MonsterIdlePattern {
	
	protected Monster owner;
	protected float elapsedTime;
	
	//初期化
	public void CacheValues( Monster _owner ){
		this.owner = _owner;
		this.elapsedTime = 0f;
	}

	protected MonsterIdlePattern() { }
	
    //---------------------------------
    //ステート共通
    abstract public void EnterAction();

    abstract public void DoingAction();

    abstract public void ExitAction();

    //---------------------------------
}
