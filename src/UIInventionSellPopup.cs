/*
 * Holds the invention sell confirmation's Yes, No and background buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventionSellPopup : MonoBehaviour
{
   public Button Yes;
   public Button No;
   public Button Background;
}
