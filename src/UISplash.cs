/*
 * Shows short text messages in up to three stacked slots, reusing pooled text elements. Start
 * builds the pool and must run before ShowSplash. ShowSplash takes an element, sets its text and
 * slot, and fades it in. After a delay that grows with the text length, PushSplash hides it and
 * returns it to the pool. activeList tracks what is on screen, so the slot counter can reset once
 * all messages are gone.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

public class UISplashElement : MonoBehaviour
{
    public Text Text;
    public int CurrentYIndex { get; set; }
}

public class UISplash : MonoBehaviour
{
    public UISplashElement RefSplashObj;
    private Vector3 basePos;
    private ObjectPool<UISplashElement> splashPool;
    private Dictionary<UISplashElement, string> activeList = new Dictionary<UISplashElement, string>();

    void Start()
    {
        // The factory clones the reference element under this transform at the reference's local
        // position and hides the clone.
        splashPool = new ObjectPool<UISplashElement>(3, 3, () =>
        {
            var newObj = GameObject.Instantiate(RefSplashObj.gameObject);
            newObj.transform.SetParent(transform);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = RefSplashObj.transform.localPosition;
            var spl = newObj.GetComponent<UISplashElement>();
            newObj.SetActive(false);
            return spl;
        });
        // The reference element itself joins the pool. basePos is read before any ShowSplash call
        // can move it.
        splashPool.Push(RefSplashObj);
        basePos = RefSplashObj.transform.localPosition;
        showIndex = 0;
        RefSplashObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Being static, this counter is shared by every UISplash instance.
    /// </summary>
    static int showIndex = 0;
    public void ShowSplash(string spText)
    {
        var content = splashPool.Pop();
        content.Text.text = spText;
        var rect = content.GetComponent<RectTransform>();
        var curPos = basePos;
        // For showIndex values 0, 1 and 2, the y offset is 0, 30 and 60, and then the counter
        // wraps back to 0.
        curPos.y += 30 * showIndex;
        rect.localPosition = curPos;
        showIndex++;
        if (showIndex == 3) showIndex = 0;
        // The delay is seconds per character: 20 characters gives 1.0s for KR and 0.4s otherwise.
        float duration = App.Instance.Lang.Current == eLang.KR ? 0.05f : 0.02f;
        App.Instance.FadeInWindow(content.gameObject, 16, false).Delay(TimeSpan.FromSeconds(duration * spText.Length)).Subscribe(_ =>
        {
            content.gameObject.SetActive(false);
            PushSplash(content);
        });
        activeList.Add(content, spText);
    }

    public void PushSplash(UISplashElement target)
    {
        target.gameObject.SetActive(false);
        splashPool.Push(target);
        activeList.Remove(target);
        // New messages restart at the base slot only after every shown message has been returned.
        if (activeList.Count == 0)
        {
            showIndex = 0;
        }
    }
}
