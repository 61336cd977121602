/// <summary>
/// Product research entries, in the order of the research list. Saved by name, so a rename loses
/// the saved level.
/// </summary>
public enum eProductFirmType
{
	MaxZombieInven,
	NewbieReduceProductTime,
	MaxNewbieStack,
	AutoCompositeTime,
	AutoProductTime,
	DeadlyMachineUpgrade,
	UpgradeChance,
	Overload,
}
