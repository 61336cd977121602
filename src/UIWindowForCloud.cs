/*
 * Holds the text and button references for a dialog that shows server and local data, gold and
 * candy side by side.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowForCloud : MonoBehaviour
{
    public Text ServerInfo;
    public Text ServerGold;
    public Text ServerCandy;
    public Button SelectServer;

    public Text LocalInfo;
    public Text LocalGold;
    public Text LocalCandy;
    public Button SelectLocal;
}
