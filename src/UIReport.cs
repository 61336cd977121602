using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UniRx;

/// <summary>
/// Report window. Child news and detail pages refresh through one broadcast each time it opens.
/// </summary>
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
        // Subscriptions are made once in Awake and cancelled in OnDestroy, so inactive children
        // found at that time still refresh later.
        UIReportNews[] newsPages = GetComponentsInChildren<UIReportNews>();
        for (int i = 0; i < newsPages.Length; i++)
        {
            canceler.Add(OnRefreshReport.Subscribe(newsPages[i].Refresh));
        }

        UIReportDetail[] detailPages = GetComponentsInChildren<UIReportDetail>();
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
                // path.
                App.Instance.BackKeyExecute.Push(Close.onClick.Invoke);
                disposer.Add(Close.OnClickAsObservable()
                    .First()
                    .Subscribe(click =>
                    {
                        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                        gameObject.SetActive(false);
                    }));

                disposer.Add(Background.OnClickAsObservable()
                    .First()
                    .Subscribe(click =>
                    {
                        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                        gameObject.SetActive(false);
                    }));
            });
    }

    /// <summary>
    /// Disposing on disable drops the one-shot click subscriptions, so reopening does not add
    /// duplicates.
    /// </summary>
    void OnDisable()
    {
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
