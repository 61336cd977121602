/*
 * Runs the report window. In Awake, every UIReportNews and UIReportDetail under it, inactive ones
 * included, subscribes its Refresh to the onRefreshReport broadcaster. Refresh makes them all
 * update, then fades the window in and sets up closing by the back key, the Close button or the
 * background. Click subscriptions are kept in disposer and end when the window is disabled.
 * Broadcaster subscriptions are kept in canceler and end only on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UniRx;

public class UIReport : MonoBehaviour
{
    public Broadcaster OnRefreshReport { get { return onRefreshReport.Broadcaster; } }
    Broadcaster.MIC onRefreshReport = new Broadcaster.MIC();

    public Button Background;
    public Button Close;
    List<Action> canceler = new List<Action>();
    List<IDisposable> disposer = new List<IDisposable>();

    private void Awake()
    {
        UIReportNews[] newsPages = gameObject.GetComponentsInChildren<UIReportNews>(true);
        for (int i = 0; i < newsPages.Length; i++)
        {
            canceler.Add(OnRefreshReport.Subscribe(newsPages[i].Refresh));
        }

        UIReportDetail[] detailPages = gameObject.GetComponentsInChildren<UIReportDetail>(true);
        for (int i = 0; i < detailPages.Length; i++)
        {
            canceler.Add(OnRefreshReport.Subscribe(detailPages[i].Refresh));
        }
    }
    public void Refresh()
    {
        onRefreshReport.Say();

        App.Instance.FadeInWindow(gameObject, 20, true)
            .Subscribe(next =>
            {
                // The back key invokes the Close button, so it goes through the same First() close
                // path. A tap on Close or the background takes the back key's entry off itself.
                Action backKey = Close.onClick.Invoke;
                App.Instance.BackKeyExecute.Push(backKey);
                // First() takes a single click per opening. Whichever of Close or Background fires
                // first deactivates the window, and OnDisable then disposes the other
                // subscription.
                disposer.Add(Close.OnClickAsObservable()
                    .First()
                    .Subscribe(click =>
                    {
                        if (App.Instance.BackKeyExecute.Count > 0 && App.Instance.BackKeyExecute.Peek() == backKey)
                            App.Instance.BackKeyExecute.Pop();
                        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                        gameObject.SetActive(false);
                    }));

                disposer.Add(Background.OnClickAsObservable()
                    .First()
                    .Subscribe(click =>
                    {
                        if (App.Instance.BackKeyExecute.Count > 0 && App.Instance.BackKeyExecute.Peek() == backKey)
                            App.Instance.BackKeyExecute.Pop();
                        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                        gameObject.SetActive(false);
                    }));
            });
    }

    void OnDisable()
    {
        // Each Refresh adds two new subscriptions. Disposing them and clearing the list on every
        // close keeps the next opening to a single pair.
        for (int i = 0; i < disposer.Count; i++)
			disposer[i].Dispose();
		disposer.Clear();
    }

    void OnDestroy()
    {
        for (int i = 0; i < canceler.Count; i++)
            canceler[i]();
    }
}
