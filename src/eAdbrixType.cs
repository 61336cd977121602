/// <summary>
/// Lists tracked game events: title and login, entering play, tutorial steps, shop visits and
/// purchases, production lab unlocks and stat upgrades, and boosts or rewards taken through ads. No
/// member has an explicit value, so the 46 members take ordinals in declaration order, GameTitle
/// being 0, InGameMain 2 and ADLevelUp 45. Inserting or reordering a member therefore shifts the
/// number of every member after it, which matters wherever these values are stored or compared as
/// integers. The stat upgrade events come in gold and candy pairs, such as AttackIncreaseFromGold
/// and AttackIncreaseFromCandy.
/// </summary>
public enum eAdbrixType
{
	GameTitle,									/**< タイトル.				*/
	GameServiceTryLogin,						/**< タイトル・GameService.	*/
	InGameMain,									/**< インゲーム.			*/
	TutoZombieProduct,							/**< チュートリアル・ゾンビ生産. */
	TutoZombieCombine,							/**< チュートリアル・ゾンビ合体. */
	TutoZombieLevelUp,							/**< チュートリアル・ゾンビレベルアップ.	*/
	TutoProductResearch,						/**< チュートリアル・生産研究.	*/
	EnterStage,									/**< ステージ進入処理.		*/
	LevelUp,									/**< プレイヤーレベルアップ.	*/
	FirstPurchaseTry,							/**< 初回IAP誘導発生.		*/
	FirstPurchaseComplete,						/**< 初回IAP購入完了.		*/
	OpenShop,									/**< キャンディショップ開く.	*/
	BuyItemInShop,								/**< 何か購入する.		*/
	CloseShop,									/**< キャンディショップ閉じる.	*/
	DispatchUIOpen,								/**< タイトル設定により、出陣UIが開けるようになった.	*/
	ShowdownUIOpen,								/**< 生産ラボ設定により、決戦UIが開けるようになった.	*/
	ZombieResearchUIOpen,						/**< 生産ラボ設定により、研究楽し楽しUIが開けるようになった.	*/
	ZombieResearchLevelUp,						/**< 生産ラボ設定により、研究を行った.いえい.			*/
	ZombieTraitChange,							/**< 生産ラボ設定により、特性付け替えを行った.			*/
	WaitingRoomUpgrade,							/**< 生産ラボ設定により、生産レベルが上がった.			*/
	DeadlyMachineSpeedUpgrade,					/**< 生産ラボ設定により、出現速度を上げられるようになった.	*/
	DeadlyMachineCapacityUpgrade,				/**< 生産ラボ設定により、生産上限数を上げられるようになった.	*/
	AutoMergeRetraining,						/**< 生産ラボ設定により、融合と特性付け替えを自動化できるようになった.		*/
	AutoAddProduction,							/**< 生産ラボ設定により、生産レベルアップを自動化できるようになった.		*/
	DeadlyMachineGradeUpgrade,					/**< 生産ラボ設定により、機械のグレードアップが可能なレベルになった.		*/
	Jackpot,									/**< 生産ラボ設定により、ジャックポットを引いた.		*/
	Overclock,									/**< 生産ラボ設定により、オーバークロックを発動.		*/
	AttackIncreaseFromGold,						/**< 生産ラボ設定により、攻撃力が上がる（ゴールドを消費する方）	*/
	CriticalPerIncreaseFromGold,				/**< 生産ラボ設定により、クリティカル発生率が上がる（ゴールド消費）. */
	CriticalDamageIncreaseFromGold,				/**< 生産ラボ設定により、クリティカル倍率が上がる（ゴールド消費）.		*/
	AcquireGoldIncreaseFromGold,				/**< 生産ラボ設定により、獲得ゴールドが増える（ゴールド消費）.			*/
	AutoLaunchTimeDecreasedFromCandy,			/**< 生産ラボ設定により、自動出陣までの時間が短縮される（キャンディ消費.	*/
	AttackIncreaseFromCandy,					/**< 生産ラボ設定により、攻撃力が上がる（キャンディを消費する方）.		*/
	CriticalPerIncreaseFromCandy,				/**< 生産ラボ設定により、クリティカル発生率が上がる（キャンディ消費）.	*/
	CriticalDamageIncreaseFromCandy,			/**< 生産ラボ設定により、クリティカル倍率が上がる（キャンディ消費）.		*/
	AcquiredGoldBonusCandy,						/**< 生産ラボ設定により、獲得ゴールドボーナスが加算される（キャンディ消費）.*/
	InventionUIOpen,							/**< 生産ラボ設定により、生産ラボを開けるようになった..			*/
	ZombieProduction,							/**< ゾンビを生産した. */
	ZombieCombine,								/**< ゾンビを融合した. */
	StageClear,									/**< ステージをクリアした. */
	ADGoldBuff,									/**< 広告視聴で獲得ゴールドブースターを起動した. */
	ADATKBuff,									/**< 広告視聴で攻撃力ブースターを起動した. */
	ADSpeedBuff,								/**< 広告視聴で成長速度ブースターを起動した. */
	ADCandyBuff,								/**< 広告視聴でキャンディを獲得した. */
	ADInterstitial,								/**< 広告インタースティシャルで何かを行った. */
	ADLevelUp,									/**< 広告インタースティシャルでレベルが上がった. */
}
