/*
 * Plain settings for one dialog, read by UIWindowElement.SetText: 150 by 100, left and right
 * buttons on, middle off, no margin.
 */
using UnityEngine;
using System;

public class UIWindowInfo
{
    public bool IsQuitGameWindow;

    public int WidthSize = 150;
    public int HeightSize = 100;

    public string Title;
    public string Content;

    public string LBttnText;
    public string MBttnText;
    public string RBttnText;

    public bool LBActive = true;
    public bool MBActive = false;
    public bool RBActive = true;

    public bool UseMargin = false;
    public int MarginPos = 1;

    public Action LBttnAction;
    public Action MBttnAction;
    public Action RBttnAction;

    /// <summary>
    /// SetText does not read BackAction or IsQuitGameWindow.
    /// </summary>
    public Action BackAction;
}
