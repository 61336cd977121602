/// <summary>
/// What a rewarded ad pays for: the three shop buffs (in the order of eCoolTime), free candy and
/// the account level-up bonus.
/// </summary>
public enum eRewardAD
{
	BuffGold,
	BuffAtt,
	BuffSpeed,
	GetCandy,
	LevelUpBonus,
}
