/*
 * Idle-state counterpart of the getaway state. It holds one idle pattern, chosen by
 * eMonsterIdleType or defaulting to the normal one, binds it to the monster at construction, and
 * forwards Enter, Doing and Exit to it.
 */
using UnityEngine;

//アイドルステート
public class MonsterStateIdle : FSMState {

    private MonsterIdlePattern idlePattern;
	
	public MonsterStateIdle( Monster _owner ){
		this.owner = _owner;
        this.idlePattern = new MonsterIdlePatternNormal();
        idlePattern.CacheValues(_owner);
	}
    public MonsterStateIdle(Monster _owner , eMonsterIdleType _type ) {
        this.owner = _owner;
        this.idlePattern = createIdlePattern(_type);
        idlePattern.CacheValues( _owner );
    }
    //判定にあうパターン作成
    private MonsterIdlePattern createIdlePattern( eMonsterIdleType _type ) {
        MonsterIdlePattern ret = null;
        // Only the two radio-wave bosses have their own idle patterns. Every other type gets the
        // normal one, so the result is never null.
        switch (_type) {
            case eMonsterIdleType.BossRadiowaveTV:
                ret = new MonsterIdlePatternBossRadiowaveTV();
                break;
            case eMonsterIdleType.BossRadiowaveSuperStar:
                ret = new MonsterIdlePatternBossRadiowaveSuperStar();
                break;
            default:
                ret = new MonsterIdlePatternNormal();
                break;
        }

        return ret;
    }

    //入場時に呼ばれる
    override public void Enter()
    {
        idlePattern.EnterAction();
    }

    // Updateを継承，Status.Updateから呼ばれる
    override public void Doing()
    {
        idlePattern.DoingAction();
    }

    //退場時に呼ばれる
    override public void Exit()
    {
        idlePattern.ExitAction();
    }

}
