/*
 * Wraps a getaway pattern in an FSM state. A constructor picks the pattern and binds it to the
 * monster, and Enter, Doing and Exit forward to the pattern's EnterAction, DoingAction and
 * ExitAction. The one-argument constructor always uses the normal pattern, while the two-argument
 * one chooses by eMonsterGetawayType. The binding in each constructor must happen before the state
 * machine calls Enter, because the patterns read owner in their hooks.
 */
using UnityEngine;

//逃げるステート
public class MonsterStateGetaway : FSMState {

    //移動パターン
    private MonsterGetawayPattern getawayPattern;

    public MonsterStateGetaway( Monster _owner ) {
        this.owner = _owner;
        this.getawayPattern = new MonsterGetawayPatternNormal();
        // Binding at construction sets the pattern's owner once for the life of this state object.
        getawayPattern.CacheValues(_owner);
    }
    //ボス実装時はここで種類を指定
    public MonsterStateGetaway( Monster _owner , eMonsterGetawayType _type ) {
        this.owner = _owner;
        this.getawayPattern = createGetawayPattern(_type);
        getawayPattern.CacheValues(_owner);
    }
    //判定にあう移動パターン作成
    private MonsterGetawayPattern createGetawayPattern( eMonsterGetawayType _type ) {
        MonsterGetawayPattern ret = null;
        // Each listed type gets its own pattern class. Any value not listed falls to the default
        // case and gets the normal pattern, so ret is never left null.
        switch (_type){
            case eMonsterGetawayType.Stand :
                ret = new MonsterGetawayPatternStand();
                break;
            case eMonsterGetawayType.BossHeadhunter :
                ret = new MonsterGetawayPatternBossHeadhunter();
                break;
            case eMonsterGetawayType.BossPhantomShip :
                ret = new MonsterGetawayPatternBossPhantomShip();
                break;
            case eMonsterGetawayType.BossDrChicken :
                ret = new MonsterGetawayPatternBossDrChicken();
                break;
            case eMonsterGetawayType.BossRedHood :
                ret = new MonsterGetawayPatternBossRedHood();
                break;
            case eMonsterGetawayType.BossRadiowaveTV :
                ret = new MonsterGetawayPatternBossRadiowaveTV ();
                break;
            case eMonsterGetawayType.BossRadiowaveSuperStar :
                ret = new MonsterGetawayPatternBossRadiowaveSuperStar();
                break;
            case eMonsterGetawayType.BossNightmareBurn :
                ret = new MonsterGetawayPatternBossNightmareBurn ();
                break;
            case eMonsterGetawayType.BossNightmareBurnOut :
                ret = new MonsterGetawayPatternBossNightmareBurnOut ();
                break;
            case eMonsterGetawayType.BossSeimei :
                ret = new MonsterGetawayPatternBossSeimei ();
                break;
            case eMonsterGetawayType.BossPrince:
                ret = new MonsterGetawayPatternBossPrince();
                break;
            case eMonsterGetawayType.BossDustFlower:
                ret = new MonsterGetawayPatternBossDustFlower();
                break;
            default:
                ret = new MonsterGetawayPatternNormal();
                break;
        }

        return ret;
    }

    //入場時に呼ばれる
    override public void Enter()
    {
        getawayPattern.EnterAction();
    }

    // Updateを継承，Status.Updateから呼ばれる
    override public void Doing()
    {
        // The state machine calls this each frame. The pattern may itself request a state change
        // from here, as the normal pattern does when it arrives.
        getawayPattern.DoingAction();
    }

    //退場時に呼ばれる
    override public void Exit()
    {
        getawayPattern.ExitAction();
    }

}
