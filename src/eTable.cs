/// <summary>
/// The game's data tables. Each one is a file Resources/Data/&lt;name&gt;.csv read by GameData.
/// </summary>
public enum eTable
{
	Index,
	Stage,
	Showdown,
	Monster,
	Zombie,
	BattleFactor,
	BattleFactorGem,
	AutoAttackTime,
	ProductFactor,
	ProductAutoFactor,
	LobbyUpgrade,
	DMUpgrade,
	UpgradeChance,
	Dispatch,
	AccountLevel,
	CandyShop,
	Achievement,
	Trait,
	Invention,
	Localize,
}
