/*
 * View for one shop item: ad item type, icon, decoration, name, description, buy button, price,
 * button title, and a non-serialized sort order.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UICandyShopItem : MonoBehaviour
{
    public eCandyShopItem CandyShopADItem;
    public Image Icon;
    public GameObject Deco;
    public Text GoodsName;
    public Text GoodsDiscript;
    public Button BuyButton;
    public Text Price;
    public Text ButtonTitle;

    public int SortOrder { get; set; }
}
