/**
 * ペナルティ仕様変更に伴い対象の機能を追加.
 */
public enum eLobbyStatus
{
	/// <summary>
	/// Explicit values 0 to 6; several names match eInvention members, but the numbers differ.
	/// </summary>
	DiscountComposite 	= 0,  	// 融合素材を減らす. @see Prj.Invention.addDiscountRateComp.
	CompUpgradeChance	= 1,  	// 融合による進化確率アップ.
	AddAccountLvReward	= 2,  	// ライスタータイムの際に通常報酬に加算される報酬が加算.
	AddAccountLvExp	 	= 3,  	// ライスタータイムの際に通常報酬に加算される経験値が加算.
	ReduceShowdownCool	= 4,	// 決戦クールタイム軽減.
	NewbieProductTime	= 5,	// ニュービータイムの際は、ゾンビが生まれるまでのスピードが常時2倍.
	AddDispatchReward	= 6,	// 出陣報酬増加 @see Prj.Invention.addDispatchReward.
}
