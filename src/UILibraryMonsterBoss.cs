/// <summary>
/// The library tab of bosses (IDs 2001 to 2999, the range CommonResources counts as boss kills),
/// paying every 10 kills.
/// </summary>
public class UILibraryMonsterBoss : UILibraryMonsterTab
{
	protected override UILibraryMonsterLine LinePrefab
	{
		get { return App.Instance.UIElements.LibraryMonBossLine; }
	}

	protected override int KillsPerReward
	{
		get { return 10; }
	}

	protected override bool IsInTab(int monsterID)
	{
		return 2000 < monsterID && monsterID < 3000;
	}

	public bool IsExistLibMonBossReward()
	{
		return isExistReward();
	}
}
