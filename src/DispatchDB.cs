/// <summary>
/// Holds a dispatch tier: highest allowed zombie ID, minutes and allowed count.
/// </summary>
public class DispatchDB
{
	public int MaxAllowZombieID;
	public int Minutes;
	public int AllowCount;
} // class DispatchDB
