/// <summary>
/// The library tab of normal monsters (IDs 1001 to 1999), paying every 100 kills.
/// </summary>
public class UILibraryMonsterNormal : UILibraryMonsterTab
{
	protected override UILibraryMonsterLine LinePrefab
	{
		get { return App.Instance.UIElements.LibraryMonNormalLine; }
	}

	protected override int KillsPerReward
	{
		get { return 100; }
	}

	protected override bool IsInTab(int monsterID)
	{
		return 1000 < monsterID && monsterID < 2000;
	}

	public bool IsExistLibMonNormalReward()
	{
		return isExistReward();
	}
}
