/// <summary>
/// Lines of the report page, in display order. Each value is the word ID of the line's title.
/// </summary>
public enum eReport
{
	AccountLevel		= 140010,
	HighestGradeZombie	= 140020,
	AddAttackSum		= 140030,
	AddGoldSum			= 140040,
	CriChanceSum		= 140050,
	CriPowerSum			= 140060,
	AddMoveSum			= 140070,
	UpgradeChanceSum	= 140080,
	NewbieProductTime	= 140090,
	AutoProductTime		= 140100,
	AutoCompTime		= 140110,
	DiscountComp		= 140120,
	AddAccountLvReward	= 140130,
	AddAccountLvExp		= 140140,
	HighestReward		= 140150,
	CompCount			= 140160,
}
