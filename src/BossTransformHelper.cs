/*
 * Swaps an active boss Monster for a preset target boss, carrying over its position and current HP
 * so the fight continues in the new form. SetTargetBoss must be called before TransformBoss.
 */
using UnityEngine;

public class BossTransformHelper
{
    private Monster targetTransformBoss;

    public void SetTargetBoss(Monster targetBoss)
    {
        this.targetTransformBoss = targetBoss;
    }

    public void TransformBoss(Monster origin)
    {
        // store

        var originPos = origin.transform.position;
        var originCurHp = origin.CurrentHP;

        var collider = origin.gameObject.GetComponent<CircleCollider2D>();
        // The old boss's collider is turned off before it is hidden, so it no longer takes hits.
        collider.enabled = false;

        origin.gameObject.SetActive(false);

        // transform

        float hpStep = 1f / origin.MaxHP;

        this.targetTransformBoss.CurrentHP = originCurHp;
        // The bar fraction uses the old boss's MaxHP: 50 of 200 gives 0.25, whatever the new
        // boss's maximum is.
        targetTransformBoss.HPBar.Value = originCurHp * hpStep;

        this.targetTransformBoss.transform.position = originPos;

        var myCollider = this.targetTransformBoss.gameObject.GetComponent<CircleCollider2D>();
        myCollider.enabled = true;

        this.targetTransformBoss.gameObject.SetActive(true);

        // The new form starts in the Move state.
        this.targetTransformBoss.SetCurrentState(ePawnState.Move);
    }
}
