/*
 * Scrolls a row's sentence to the left as a ticker, with the two Joke texts leapfrogging each
 * other. OnEnable resets their positions and starts the coroutine, and OnDisable disposes it,
 * which stops the scrolling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UniRx;

public class UIReportNewsItem : MonoBehaviour
{
    public GameObject Obj;
    public Text[] Joke;
    IDisposable moveDispose;
    float scrollSpeed = 13f;

    private void OnEnable()
    {
        var pos1 = Joke[0].rectTransform.anchoredPosition;
        pos1.x = 0;
        Joke[0].rectTransform.anchoredPosition = pos1;

        var pos2 = pos1;
        pos2.x += 300;
        Joke[1].rectTransform.anchoredPosition = pos2;

        moveDispose = Observable.FromCoroutine(RunTextScroll).Subscribe();
    }

    IEnumerator RunTextScroll()
    {
        // A random 2 to 4 second delay and a small speed boost keep the rows out of step. The
        // speed boost is drawn anew each time the item is enabled.
        yield return new WaitForSeconds(2.0f + (UnityEngine.Random.value * 2.0f));
        float speed = scrollSpeed + UnityEngine.Random.value * 1.0f;

        // The width is read once per enable, after the delay, and the loop reuses it.
        float textLength = Joke[0].rectTransform.rect.width;

        int head = 0;
        while (true)
        {
            int another = (head == 0 ? 1 : 0);

            var scrollPos = Joke[head].rectTransform.offsetMin;
            scrollPos.x -= Time.deltaTime * speed;
            Joke[head].rectTransform.offsetMin = scrollPos;

            var scrollPos2 = scrollPos;
            scrollPos2.x += textLength + 30;
            Joke[another].rectTransform.offsetMin = scrollPos2;

            // Once the head copy has moved further left than its width plus 10, it is placed
            // behind the other copy, and the two swap roles. For example, with width 200, at x
            // -210 the other copy sits at 20 and the head jumps to 250.
            if (scrollPos.x < -(textLength + 10))
            {
                var scrollPos3 = scrollPos2;
                scrollPos3.x += textLength + 30;
                Joke[head].rectTransform.offsetMin = scrollPos3;

                head = (head == 0 ? 1 : 0);
            }

            yield return null;
        }
    }

    private void OnDisable()
    {
        moveDispose.Dispose();
    }
}
