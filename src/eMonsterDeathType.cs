public enum eMonsterDeathType
{
	/// <summary>
	/// Normal is 0; the boss members follow and count up from 1.
	/// </summary>
	Normal,								/**< 通常.		*/
	BossPhantomShip,					/**< ゴースト船.	*/
	BossStaffFence,						/**< 幽霊屋敷・家全体.	*/
	BossDrChicken,						/**< オフィス・ニワトリ.	*/
	BossNightmare,						/**< クランプ街・悪夢.	*/
	BossSeimei,							/**< 魔狩り隠れファクトリー・青命.	*/
	BossPrince,							/**< 爆発ブースト・王子.	*/
	BossDustFlower,						/**< 溜めシーン・ダスト.	*/
}
