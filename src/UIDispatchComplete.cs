/*
 * Holds the dispatch result popup's background button, gold and gem texts, gem label object and
 * bonus gold display.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIDispatchComplete : MonoBehaviour
{
    public Button BackgroundBttn;
    public Text Gold;
    public Text Gem;
    public GameObject GemTextObj;
    public GameObject BonusObj;
    public Text BonusGold;
}
