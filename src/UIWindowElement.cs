/*
 * Applies a UIWindowInfo to a dialog: its size, title and content, which of up to three buttons
 * are shown with their labels and actions, and where an optional margin object sits. The button
 * actions are only stored here, for whatever click handling reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIWindowElement : MonoBehaviour
{
    public RectTransform Target;

    public Text Title;
    public Text Content;

    public Text LBttnText;
    public Text MBttnText;
    public Text RBttnText;

    public Button LButton;
    public Button MButton;
    public Button RButton;

    public GameObject Margin;

    /// <summary>
    /// A hidden button's action field is not cleared, so it keeps whatever was assigned before.
    /// </summary>
    public Action LBttnAction;
    public Action MBttnAction;
    public Action RBttnAction;

    public void SetText(UIWindowInfo info)
    {
        // Size comes from info, which defaults to 150 by 100.
        Target.sizeDelta = new Vector2(info.WidthSize, info.HeightSize);

        Title.text = info.Title;
        Content.text = info.Content;

        if (info.LBActive)
        {
            LButton.gameObject.SetActive(true);
            LBttnText.text = info.LBttnText;
            LBttnAction = info.LBttnAction;
        }
        else
        {
            LButton.gameObject.SetActive(false);
        }

        if (info.MBActive)
        {
            MButton.gameObject.SetActive(true);
            MBttnText.text = info.MBttnText;
            MBttnAction = info.MBttnAction;
        }
        else
        {
            MButton.gameObject.SetActive(false);
        }

        if (info.RBActive)
        {
            RButton.gameObject.SetActive(true);
            RBttnText.text = info.RBttnText;
            RBttnAction = info.RBttnAction;
        }
        else
        {
            RButton.gameObject.SetActive(false);
        }

        if (info.UseMargin)
        {
            // The sibling index sets where the margin sits in the layout order; the default 1 puts
            // it second.
            Margin.transform.SetSiblingIndex(info.MarginPos);
            Margin.SetActive(true);
        }
        else
        {
            Margin.SetActive(false);
        }
    }
}
