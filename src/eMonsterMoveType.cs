/// <summary>
/// Boss numbers differ from the other monster enums, e.g. BossPrince is 10 here but 6 in
/// eMonsterDeathType.
/// </summary>
public enum eMonsterMoveType
{
	Normal,								/**< 通常.		*/
	NoMove,								/**< 進入必要なし，つまりその場で死亡画像変更.		*/
	GhostInBossStage,					/**< 通常出現したゴーストの動き　まっすぐ下へ移動.			*/
	BossSlow,							/**< オフィス・マントあとはそのままの法則で.	*/
	BossHeadhunter,						/**< 幽霊屋敷・首狩り　下からくるりとまってくい抜けて上段.		*/
	BossDrChicken,						/**< 幽霊屋敷・Dr.ニワトリ　下から指定の位置までもごもご.			*/
	BossRedHood,						/**< オフィス・赤頭巾	*/
	BossNightmareBurn,					/**< 魔狩り隠れファクトリー・炎の悪夢黒白衣.	*/
	BossNightmareBurnOut,				/**< 魔狩り隠れファクトリー・全消し炭.		*/
	BossSeimei,							/**< 魔狩り隠れファクトリー・青命　テレポート・シールド解除.			*/
	BossPrince,							/**< 爆発ブースト・王子.										*/
}
