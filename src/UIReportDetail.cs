/*
 * Builds the report detail grid in Start. The eReport values, sorted by number, are assigned one
 * per UIReportDetailItem across lines cloned from app.UIElements.ReportDetailLine. Refresh then
 * asks every item to update its value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIReportDetail : MonoBehaviour
{
    public List<UIReportDetailItem> Items { get; set; }

    public RectTransform ItemParent;

    List<Action> canceler = new List<Action>();

    private void Start()
    {
		var app = App.Instance;
        Items = new List<UIReportDetailItem>();

        List<eReport> reports = new List<eReport>();
        foreach (eReport report in System.Enum.GetValues(typeof(eReport)))
        {
            reports.Add(report);
        }

        reports.Sort(delegate (eReport r1, eReport r2)
        {
            return ((int)r1).CompareTo((int)r2);
        });

        // The line count is half the report count, rounded. For example, 16 reports make 8 lines,
        // which gives enough items only if each line holds at least two, since each report takes
        // an item by index.
        int popCount = Mathf.RoundToInt((float)reports.Count * 0.5f);
        for (int i = 0; i < popCount; i++)
        {
            GameObject newLineInst = GameObject.Instantiate(app.UIElements.ReportDetailLine.gameObject);

            newLineInst.transform.SetParent(ItemParent);
            newLineInst.transform.localScale = Vector3.one;
            newLineInst.transform.localPosition = Vector3.zero;

            var lineComp = newLineInst.GetComponent<UIReportDetailLine>();
            for (int j = 0; j < lineComp.Items.Length; j++)
            {
                Items.Add(lineComp.Items[j]);
            }
        }

        for (int i = 0; i < reports.Count; i++)
        {
            Items[i].ReportType = reports[i];
        }

        // 언어변경이벤트 처리
        Action applyWord = delegate ()
        {
            for (int i = 0; i < reports.Count; i++)
            {
                Items[i].ReportType = reports[i];
            }
        };

        // Reassigning ReportType makes each item reload its title in the new language; canceler
        // ends this subscription on destroy.
        canceler.Add(app.OnChangeLang.Subscribe(lang =>
        {
            applyWord();
        }));
    }

    public void Refresh()
    {
        foreach (var item in Items)
        {
            item.Refresh();
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < canceler.Count; i++)
            canceler[i]();
    }
}
