/*
 * Base for pickups that pop out, fall with shrinking bounces, pause for 0.25 s and then run
 * AfterBounce, which subclasses override to fly the item elsewhere. StartBounce runs the whole
 * motion as a coroutine on this object.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIBounceItem : MonoBehaviour
{
    Vector2 spreadMax = new Vector2(2.0f, 0.5f);
    Vector2 spreadMin = new Vector2(-2.0f, -1.0f);

    public void StartBounce()
    {
        StartCoroutine(Bounce());
    }

    public IEnumerator Bounce()
    {
        Vector3 currentPos = transform.position;

        Vector3 moveForce = new Vector3(
            UnityEngine.Random.Range(spreadMin.x, spreadMax.x),
            UnityEngine.Random.Range(spreadMin.y, spreadMax.y), 0);

        float movePower = moveForce.magnitude;
        float startUpPower = 3.0f + UnityEngine.Random.value * 3.0f;
        float upPower = startUpPower;
        float bounce = 0.6f + UnityEngine.Random.value * 0.3f;
        float bouncedUpPower = startUpPower * bounce;
        // fakeGround is a downward speed, not a height: when upPower falls to it the item bounces.
        // Example: startUpPower 4 and bounce 0.75 give bouncedUpPower 3 and fakeGround -3.2; after
        // the first bounce, bounce is 0.5625, fakeGround -1.8 and bouncedUpPower about 1.69.
        float fakeGround = -startUpPower * 0.8f;
        float gravity = -9.8f;

        while (bouncedUpPower > 0.001f)
        {
            Vector3 moveTic = moveForce;
            moveTic.y += upPower;
            transform.position += moveTic * Time.deltaTime;
            // Only the horizontal drift decays; the random vertical drift stays for the whole
            // bounce.
            moveForce.x = Mathf.Lerp(moveForce.x ,0, Time.deltaTime);

            upPower += gravity * Time.deltaTime;

            if (upPower <= fakeGround)
            {
                upPower = bouncedUpPower;
                bounce *= bounce;
                fakeGround *= bounce;
                bouncedUpPower *= bounce;
            }

            yield return null;
        }

        float elapsed = 0.0f;
        while(elapsed < 0.25f)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
        
        yield return AfterBounce();
    }
    
    /// <summary>
    /// Bounce가 끝난 후에 불림.
    /// </summary>
    protected virtual IEnumerator AfterBounce()
    {
        yield return null;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
