public enum eMonsterGetawayType
{
	/// <summary>
	/// Normal and Stand take 0 and 1 and bosses start at 2, so BossSeimei is 10 here but 5 in
	/// eMonsterDeathType.
	/// </summary>
	Normal,								/**< 通常.		*/
	Stand,								/**< 微動.		*/

	BossHeadhunter,						/**< 生産ラボT1：幽霊屋敷・首狩りマフラー.		*/
	BossPhantomShip,					/**< 生産ラボT1：幽霊屋敷・ゴースト船.		*/
	BossDrChicken,						/**< 生産ラボT1：幽霊屋敷・ニワトリ　.		*/
	BossRedHood,						/**< オフィス・赤頭巾.	*/
	BossRadiowaveTV,					/**< クランプ街・ラジオ波・TV.	*/
	BossRadiowaveSuperStar,				/**< クランプ街・ラジオ波・SUPER STAR.	*/
	BossNightmareBurn,					/**< 魔狩り隠れファクトリー・悪夢・黒白衣.	*/
	BossNightmareBurnOut,				/**< 魔狩り隠れファクトリー・全消し炭.		*/
	BossSeimei,							/**< 魔狩り隠れファクトリー・青命.			*/
	BossPrince,							/**< 爆発ブースト・王子.					*/
	BossDustFlower,						/**< 溜めシーン・ダスト.					*/
}
