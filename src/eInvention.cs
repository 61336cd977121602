// 発明品.
// @add Extra Lobby Status.
public enum eInvention
{
	// 生産：製造速度を上げる.
	Faster        = 500010,
	/// <summary>
	/// IDs rise by ten from Faster at 500010, e.g. AddAttPower is 500030; the next free ID is
	/// 500160.
	/// </summary>
	AddAttCount   = 500020,
	AddAttPower   = 500030,
	DiscountComposite = 500040, // 融合素材減額Zの制約.

	DeathCandy        = 500050, // キャンディ獲得数.
	AddUpgradeComp    = 500060, // 強化融合の消費増額.
	AddGold           = 500070, // 総獲得ゴールド.
	BonusBoxPercent   = 500080,	// ボーナスボックス.

	AddAccountLvReward      = 500090,   // アカウントレベル報酬.
	AddAccountLvExp         = 500100,   // アカウントレベル経験値.

	ReduceMonsterHP         = 500110,   // 敵HP低減.
	ReduceShowdownCool      = 500120,   // 決戦開放クールタイム.
	LaunchDerive            = 500130,   // 派生出現.
	AddCriticalRatio        = 500140,   // 致命＋.
	AddDispatchReward       = 500150,   // 報酬増加.
}
