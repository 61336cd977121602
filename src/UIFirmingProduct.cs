/*
 * A UIScrollView that also holds the production upgrade rows.
 */
using UnityEngine;

public class UIFirmingProduct : UIScrollView
{
	public UIFirmingProductItem[] Item;   
}
