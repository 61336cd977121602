/**
 * ステータスNO.
 */
public enum eBattleStatus
{
	/// <summary>
	/// Explicit contiguous values 0 to 11; keep them unchanged when adding a status.
	/// </summary>
	AtkPower		= 0,	// 攻撃力
	AtkCount		= 1,	// 攻撃回数
	MoveSpeed		= 2,	// 移動速度
	CriChance		= 3,	// 致命（割合）
	CriRatio		= 4,	// 致命（倍率）
	AutoAttackTime	= 5,	// 自動襲撃（インターバル）
	GoldReward		= 6,	// 報酬ゴールド
	StageSpeed		= 7,	// 進行速度
	BonusBoxPercent	= 8,	// 報酬BOX（倍率）
	ReduceMonHP     = 9,	// 敵HP量.
	DeriveChance    = 10,   // 派生獲得時.
	DeathCandy      = 11,   // 死亡時獲得キャンディ.
}
