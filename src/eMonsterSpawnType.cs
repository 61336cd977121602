/// <summary>
/// Non-boss spawns take 0 to 2 and GhostInBossStage is 3; BossPrince is 14, so casting to another
/// monster enum changes which boss a value names.
/// </summary>
public enum eMonsterSpawnType
{
	Normal,								/**< 通常.								*/
	CenterSpawn_Move,					/**< 横から歩いてくる。スポーン地点は中心寄り.												*/
	CenterSpawn_NoMove,					/**< その場に登場し、止まります.															*/

	GhostInBossStage,					/**< 大ボスステージ：通常ステージ場.														*/
	BossMotherShip,						/**< ゴースト船：マザーシップ.																*/
	BossHeadhunter,						/**< 幽霊屋敷・首狩り.		*/
	BossPhantomShip,					/**< 幽霊屋敷・ゴースト船.	*/
	BossDrChicken,						/**< 幽霊屋敷・ニワトリ.		*/
	BossRedHood,						/**< オフィス・赤頭巾.			*/
	BossRadiowaveTV,					/**< オフィス・ラジオ波TV.		*/
	BossRadiowaveSuperStar,				/**< オフィス・ラジオ波SUPERSTAR.	*/
	BossNightmareBurn,					/**< クランプ街・炎　黒白衣.	*/
	BossNightmareBurnOut,				/**< クランプ街・炎　全消し炭.	*/
	BossSeimei,							/**< 魔狩り隠れ・青命.			*/
	BossPrince,							/**< 爆発ブースト・王子.			*/
	DustFlower,							/**< 溜め・ダスト.				*/
}
