/*
 * References for a purchase-complete popup: gem, optional gold, ad-removal text and OK button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyCandyCompletePopup : MonoBehaviour
{
    public Text Gem;
    public GameObject GoldObj;
    public Text Gold;
    public Text RemoveADText;
    public Button Okay;
}
