/*
 * Flies a bounced candy to the candy icon, speeding up as it goes, credits its Gem value on
 * arrival and hands itself to OnFinish, which must be set by then.
 */
using System;
using UnityEngine;
using System.Collections;

public class UICandy : UIBounceItem
{
    public int Gem {get; set;}

    public Action<UICandy> OnFinish;

    protected override IEnumerator AfterBounce()
    {
        float remainDist = 100.0f;
        Vector3 targetPos = CommonResources.CandyIconPos;
        float speed = 4 + UnityEngine.Random.value * 2;

        while (remainDist > 0.1f)
        {
            yield return null;

            speed += Time.deltaTime;

            Vector3 newPos = transform.position;
            // x closes 1.5 times faster than y, so the path curves toward the icon.
            newPos.x = Mathf.Lerp(newPos.x, targetPos.x, Time.deltaTime * speed * 1.5f);
            newPos.y = Mathf.Lerp(newPos.y, targetPos.y, Time.deltaTime * speed);
            transform.position = newPos;

            remainDist = (transform.position - targetPos).magnitude;
        }

        CommonResources.LootGem(Gem);

        OnFinish(this);
    }
}
