/*
 * Game-over panel references; other code fills and wires them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : MonoBehaviour
{
    public Button GameOverButton;
    public Text GoldText;
    public Text GemText;
    public Text Countdown;
    public GameObject CandyObj;
    public Button CandyBttn;
    public Text CandyCountText;
    public Text CandyDiscript;
    public Text CurrentCandyCountText;

    /// <summary>
    /// Write-only; formats with thousands separators, so 12345 shows "12,345" and 0 shows an empty
    /// string.
    /// </summary>
    public int NeedCandyCount { set { CandyCountText.text = String.Format("{0:#,###}", value); } }
}
