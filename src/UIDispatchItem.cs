/*
 * One entry in the dispatch list: a select button, the zombie model under ZombieParent, a level
 * label and a remaining count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;


public class UIDispatchItem : MonoBehaviour
{
    public Button Select;
    private int remainCount;
    public int RemainCount
    {
        get { return remainCount; }
        // Setting the count also rewrites RemainText, so 3 is shown as "x 3".
        set { remainCount = value; RemainText.text = string.Format("x {0}", remainCount); }
    }

    public Text RemainText;
    public Text Level;
    public RectTransform ZombieParent;
    public GameObject ZombieObj;
}
