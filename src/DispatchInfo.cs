/*
 * Tracks one dispatch's state, finish times, duration and gold reward; new instances start
 * undispatched with both times equal.
 */
using System;

public class DispatchInfo
{
	public bool IsDispatched;
	public DateTime ScheduledFinishTime;
	public DateTime LastFinishTime;
	public int Duration;
	public long GoldReward;

	public DispatchInfo()
	{
		IsDispatched = false;
		ScheduledFinishTime = new DateTime(2017, 10, 1, 0, 0, 0); // 임의의 초기화 시간
		LastFinishTime = ScheduledFinishTime;
	}
} // class DispatchInfo
