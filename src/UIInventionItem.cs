/*
 * Holds one invention row: type, name ID, icon, texts, sell button with price, an inactive mask
 * and a max-level flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventionItem : MonoBehaviour
{
	public eInvention Type { get; set; }
	public int NameID { get; set; }
	public Image Icon;
	public Text Name;
	public Text Level;
	public Text InventionDiscript;
	public Button SellButton;
	public Text  SellPrice;
	public GameObject NoActiveMask;
	public bool IsMaxLevel { get; set; }
}
