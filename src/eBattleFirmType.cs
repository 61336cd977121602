/// <summary>
/// Implicit values from 0: gold upgrades are 0 to 3, gem upgrades 4 to 8.
/// </summary>
public enum eBattleFirmType {
	AttackPowerGold,		// 攻撃力PU.ゴールド（A）
	CriticalChanceGold,		// 致命率PU.ゴールド（B）
	CriticalRatioGold,		// 致命倍率PU.ゴールド（C）
	AddGoldGold,			// 報酬金PU.ゴールド（D）
	AttackPowerGem,			// 攻撃力PU.ジェム
	CriticalChanceGem,		// 致命率PU.ジェム
	CriticalRatioGem,		// 致命倍率PU.ジェム
	AddGoldGem,				// ゴールドPU.ジェム
	ReduceAutoAttackGem,	// 襲撃時間-.ジェム
}
