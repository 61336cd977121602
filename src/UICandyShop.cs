/*
 * Holds the shop's item views plus a separate BuyBaseItem view.
 */
using UnityEngine;

public class UICandyShop : MonoBehaviour
{
    public UICandyShopItem[] Item;
    public UICandyShopItem BuyBaseItem;
}
