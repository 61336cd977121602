/*
 * Holds the invention panel's references: scroll view, slot count, add button with cost and
 * max-level mask, an item, empty-state text and sell popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInvention : MonoBehaviour
{
	[Header("↓ 다른 애랑 Component 붙는 위치가 달라서 필요함")]
	public GameObject ScrollView;
	[Space(10)]
	public Text SlotCount;
	[Space(10)]
	public Button AddInvention;
	public Text InventionCost;
	public GameObject InventionMaxLevelMask;
	[Space(10)]

	[Space(10)]
	public UIInventionItem Item;
	public GameObject EmptyText;

	[Space(10)]
	public UIInventionSellPopup SellPopup;
}
