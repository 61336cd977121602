/// <summary>
/// Candy refunds granted once to saves from before a price change.
/// </summary>
public static class LiveUpdateReward
{
	/// <summary>
	/// Refund per auto production level (index = level, 0 to the table's last level) for the
	/// auto production price change; a level's refund is the sum of its entry and all below.
	/// </summary>
	public static int[] RefundProductAuto1220 = new int[]
	{
		0, 10, 10, 10, 10, 20, 20, 20, 20, 20,
		30, 30, 30, 30, 30, 40, 40, 40, 40, 40,
		50,
	};
}
