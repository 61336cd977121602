/*
 * Moves a monster away from where it stands to a target point during the getaway state. The base
 * class holds the owner that CacheValues sets and declares the enter, per-frame and exit hooks.
 * The normal pattern computes the target once on entry, slides toward it each frame and switches
 * back to Idle on arrival. CacheValues has to run before any hook. The animator speed saved on
 * entry is restored on exit.
 */
using UnityEngine;

//逃げパターンのクラス
public abstract class MonsterGetawayPattern {

	protected Monster owner;

    #region staticパラメータ
    //	逃げるときのアニメーションスピード
    protected float aniSpeed = 1f;

    //	スピード
    protected float awayForce = 2f;
    #endregion

    #region 動的パラメータ
    //	逃げる目標地点
    protected Vector2 pushPos;
    #endregion

    protected MonsterGetawayPattern() { }

    //初期化
	public void CacheValues( Monster _mon ){
		this.owner = _mon;
	}

    //---------------------------------
    //ステート共通
    abstract public void EnterAction();

    abstract public void DoingAction();

    abstract public void ExitAction();

    //---------------------------------
}

/// <summary>
/// 逃げるパターンな
/// </summary>
public class MonsterGetawayPatternNormal :MonsterGetawayPattern {

    //---------------------------------
    //ステート共通

    public MonsterGetawayPatternNormal() { }

    public override void EnterAction() {
        Vector4 playFence = CommonResources.PlayFence;

        //	押す位置取得
        pushPos = owner.transform.position + owner.PushDir*owner.PushDist;
        float fWidth = 0.5f;
        // PlayFence is used as x = left, y = right, z = bottom, w = top, and the target is kept
        // 0.5 inside each edge. For example, x = 10 with a right edge of 8 becomes 7.5.
        pushPos.x = Mathf.Max( pushPos.x , playFence.x + fWidth );
        pushPos.x = Mathf.Min( pushPos.x , playFence.y - fWidth );
        pushPos.y = Mathf.Max( pushPos.y , playFence.z + fWidth );
        pushPos.y = Mathf.Min( pushPos.y  , playFence.w - fWidth );
        Vector2 pos = owner.transform.position;
        owner.SetFaceDir( (pushPos - pos).normalized );

        //	プッシュする際のオブジェクトスピードを変更
        awayForce = 3f;
        //アニメーションスピードを保存
        aniSpeed = owner.Animator.speed;

        owner.Animator.SetBool( "IsMove" , true );
        owner.Animator.speed = awayForce;
        CommonResources.IsPositionInFence(pushPos, 0);

    }

    public override void DoingAction() {

        // The Lerp factor shrinks as awayForce decays, so the monster slows toward the end.
        // Vector2.Lerp clamps the factor to 1, so a value of 1 or more snaps straight to pushPos.
        owner.transform.position = Vector2.Lerp( owner.transform.position , pushPos , Time.deltaTime * owner.MoveSpeed * awayForce );
        Vector2 pos = owner.transform.position;
        if( ( pushPos - pos ).magnitude < 0.1f){
		    owner.SetCurrentState( ePawnState.Idle , false );
		    // Returning here keeps the decay below from writing the animator speed after the
		    // switch to Idle.
		    return;
        }
        //移動速度を減らしていくよ
        awayForce = Mathf.Lerp (awayForce , 1f , Time.deltaTime);
        owner.Animator.speed = awayForce;

    }


    public override void ExitAction() {
        //アニメーションスピード戻す
        owner.Animator.speed = aniSpeed;

    }

    //---------------------------------
}
