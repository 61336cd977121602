/*
 * Flies a bounced coin to the gold icon, speeding up as it goes, credits its Gold value on arrival
 * and hands itself to OnFinish, which must be set by then.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIGoldCoin : UIBounceItem
{
    public long Gold { get; set; }

    public Action<UIGoldCoin> OnFinish;

    protected override IEnumerator AfterBounce()
    {
        float remainDist = 100.0f;
        Vector3 targetPos = CommonResources.GoldIconPos;
        float speed = 4.5f + UnityEngine.Random.value * 2;

        while (remainDist > 0.1f)
        {
            yield return null;

            speed += Time.deltaTime;

            Vector3 newPos = transform.position;
            newPos.x = Mathf.Lerp(newPos.x, targetPos.x, Time.deltaTime*speed*1.5f);
            newPos.y = Mathf.Lerp(newPos.y, targetPos.y, Time.deltaTime*speed);
            transform.position = newPos;

            // Stops within 0.1 units of the icon; each frame closes a share of the gap that grows
            // with speed.
            remainDist = (transform.position - targetPos).magnitude;
        }

        CommonResources.LootGold(Gold);

        OnFinish(this);
    }
}
