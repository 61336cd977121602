/**
 * キャンディショップ商品.
 */
public enum eCandyShopItem {
	/// <summary>
	/// The first four are ad rewards; only BuyCandy is a purchase.
	/// </summary>
	ADGoldBuff,		/**< ゴールド獲得ブースト.*/
	ADAttackBuff,	/**< 攻撃力ブースト.		*/
	ADSpeedBuff,	/**< 進行時間ブースト.		*/
	ADGetCandy,		/**< キャンディ獲得.		*/
	BuyCandy,		/**< キャンディ購入.		*/
}
